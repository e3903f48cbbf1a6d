/*
 * Holds the service credentials, root order number and transaction type that ApiClass.getURL
 * writes into each query string.
 */
namespace BenowIntegration
{
    public class RequestParams
    {
        public string id { get; set; }
        public string serviceUserId { get; set; }
        public string passCode { get; set; }
        public string rootOrderNo { get; set; }
        public string  transType { get; set; }
    }
}

/*
 * Carries one transaction's details from the incoming POS request through to the JSON body and URL
 * building.
 */
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace BenowIntegration
{
    public class RequestBody
    {
        public string productname { get; set; }
        public string billId { get; set; }
        public string amount { get; set; }
        public string amountFromPos { get; set; }
        public string mobileNumber { get; set; }
        public string custName { get; set; }
        public string totalBalance { get; set; }
        public string machineName { get; set; }
        public string operatorName { get; set; }
        public string vpa { get; set; }
        public string unpaidBalance { get; set; }
        public string message { get; set; }
        public string status { get; set; }
        public string paymentMethod { get; set; }
        public string mode { get; set; }
        public RequestBody(string prdName, string billId, string amt,string mobNo,string name,string macName,string oprName,string mode)
        {
            this.productname = prdName;
            this.billId = billId;
            this.amount = amt;
            // amount has a public setter, so amountFromPos keeps the value as first received.
            this.amountFromPos = this.amount;
            this.mobileNumber = mobNo;
            this.custName = name;
            this.machineName = macName;
            this.operatorName = oprName;
            this.mode = mode;
            // vpa starts as DEFAULT, the value ApiClass.getURL checks; any other VPA switches the
            // transaction type to upi_request. paymentMethod defaults to UPI and unpaidBalance to
            // 0, while totalBalance, message and status start null.
            this.unpaidBalance = "0";
            this.vpa = "DEFAULT";
            this.paymentMethod = "UPI";
        }
    }
}

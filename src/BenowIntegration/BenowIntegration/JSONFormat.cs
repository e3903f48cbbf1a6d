using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BenowIntegration
{
    public class JSONFormat
    {
        public JObject obj1 { get; set; }
        public JObject obj2 { get; set; }
        public JSONFormat(string type, RequestBody requestBody)
        {
            obj1 = new JObject();
            obj2 = new JObject();
            obj1["mobile"] = requestBody.mobileNumber;
            obj1["name"] = requestBody.custName;
            obj1["vpa"] = requestBody.vpa;
            obj2["customer"] = obj1;
            obj2["billId"] = requestBody.billId;
            obj2["amount"] = requestBody.amount;
            obj2["machineName"] = requestBody.machineName;
            obj2["operatorName"] = requestBody.operatorName;
            obj2["paymentMethod"] = requestBody.paymentMethod;
        }
        public string JSONString()
        {
            return obj2.ToString();
        }
    }
}

/*
 * Shapes a RequestBody into the nested JSON sent to the payment service: a customer object with
 * mobile, name and vpa, alongside billId, amount, machineName, operatorName and paymentMethod.
 * JSONString returns that body as indented JSON text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BenowIntegration
{
    public class JSONFormat
    {
        public JObject customer { get; set; }
        public JObject body { get; set; }
        public JSONFormat(string type, RequestBody requestBody)
        {
            customer = new JObject();
            body = new JObject();
            customer["mobile"] = requestBody.mobileNumber;
            customer["name"] = requestBody.custName;
            customer["vpa"] = requestBody.vpa;
            body["customer"] = customer;
            body["billId"] = requestBody.billId;
            body["amount"] = requestBody.amount;
            body["machineName"] = requestBody.machineName;
            body["operatorName"] = requestBody.operatorName;
            body["paymentMethod"] = requestBody.paymentMethod;
        }
        public string JSONString()
        {
            return body.ToString();
        }
    }
}

/*
 * Turns a JSON transaction request into a RequestBody, hands it to a sales instance and returns
 * that instance's result as a string. Only TxnMode values 1 to 4 are accepted. Any other value, or
 * any exception while parsing or processing, produces a JSON object with status failure and a
 * message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using payConnectDatalayer;
using System;
using System.Data.SqlClient;

namespace BenowIntegration
{
    public class BenowIntegrationClass
    {
        public RequestBody requestBody { get; set; }
        public SQLModel sqlmodel;
        public BenowIntegrationClass()
        {

        }

        public string PerformTransaction(String jsonIp)
        {
            clsLogs log = new clsLogs("Benow");
            try
            {
            JObject json = JObject.Parse(jsonIp);
            log.info("Request JSON "+ jsonIp);
            // A missing TxnMode makes SelectToken return null, so ToString throws and the outer
            // catch reports failure.
            string modeType = json.SelectToken("TxnMode").ToString();
            if (modeType.Equals("1") || modeType.Equals("2") || modeType.Equals("3") || modeType.Equals("4"))
            {
            string productName = json.SelectToken("ProductName").ToString();
            sqlmodel = new SQLModel(productName);
            string billID = json.SelectToken("Pos_ref_no").ToString();
            string amount = json.SelectToken("Amount").ToString();
            JToken customerdet = json.SelectToken("customer");
            string mobNo = customerdet["mobile"].ToString();
            string name = customerdet["name"].ToString();
            string macName = "";
            string oprName = "";
            // clientdet is optional: when it or its fields are absent, the indexing throws and the
            // machine and operator names come from the local database instead.
            try
            {
                        JToken clientdet = json.SelectToken("clientdet");
                        macName = clientdet["machineName"].ToString();
                        oprName = clientdet["operatorName"].ToString();
                    } catch
            {
                        macName = sqlmodel.fetchData("select cn_sys_name from counter_name where cn_ctr_code = 'SERVE'", "aud");
                        oprName = sqlmodel.fetchData("select TOP 1 mah_tran_user from med_aud_header order by  audit_rowid desc", "aud");
                    }
            requestBody = new RequestBody(productName, billID, amount, mobNo, name, macName, oprName, modeType);
            sales sale = new sales(requestBody);
            // The dialog is shown only for modes 1 and 2; modes 3 and 4 read sale.result without
            // it.
            if (!modeType.Equals("3") && !modeType.Equals("4"))
            {
                        sale.ShowDialog();
                    }
            var resultJson = sale.result;
                    log.info("Response JSON " + resultJson);
                    log = null;
            return resultJson.ToString();
            } else
                {
                    log.info("Invalid TxnMode");
                    log = null;
                    // For example, TxnMode 5 returns {"status":"failure","message":"Invalid
                    // TxnMode"}.
                    return new JObject(
                    new JProperty("status", "failure"),
                    new JProperty("message", "Invalid TxnMode")).ToString();
            }
            }
            catch (Exception ex)
            {
                log.info(ex.ToString());
                log = null;
                // Exceptions use the same status/message shape, with the exception message as the
                // text.
                return new JObject(
                new JProperty("status", "failure"),
                new JProperty("message", ex.Message)).ToString();
            }
        }
    }

}

/*
 * Builds request URLs for the payment service and posts JSON bodies to them. The constructor loads
 * credentials from the database into the shared static requestParam. postRequest then stamps
 * requestParam with the transaction type and passes it to getURL, which reads the base and
 * per-request paths from BenowIntegration.config beside the assembly and appends a query string.
 * Failures are caught along the way, so callers see null from postRequest or an empty string from
 * getURL rather than an exception.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Data.SqlClient;

namespace BenowIntegration
{
    public class ApiClass
    {
        Communication comm;
        /// <summary>
        /// Static, so every ApiClass instance shares it and each constructor call replaces it; it
        /// is null when the credential lookup fails.
        /// </summary>
        public static RequestParams requestParam;
        public RequestBody requestBody;
        public SQLModel sqlmodel;
        public ApiClass(RequestBody requestBody)
        {
            try
            {
                comm = new Communication();
                this.requestBody = requestBody;
                // requestBody must be assigned first because FetchParamValues reads its
                // productname.
                requestParam = FetchParamValues(requestParam);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns the parsed response from Communication.Post, or null if anything throws before
        /// or during the call, such as a null requestParam.
        /// </summary>
        public object postRequest(string requestBody, string request, string trans_type)
        {
            try
            {
                requestParam.transType = trans_type;
                string uri = getURL(request, requestParam);
                return comm.Post(uri, requestBody);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public string getURL(string request, RequestParams requestParam)
        {

            try
            {

                Configuration configuration = ConfigurationManager.OpenMappedMachineConfiguration(new ConfigurationFileMap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BenowIntegration.config")));
                string baseURL = configuration.AppSettings.Settings["alertURL"].Value;
                // Any VPA other than the RequestBody default overrides the transaction type on the
                // shared requestParam, replacing the value postRequest just set.
                if (requestBody.vpa != "DEFAULT")
                {
                    requestParam.transType = "upi_request";
                }
                // Default query string, used as is only by postRedeemAmtURL; the URL is plain
                // concatenation, so any separator between the configured path and these parameters
                // must come from the config values.
                string urlParams = "serviceUserId=" + requestParam.serviceUserId + "&passCode=" + requestParam.passCode + "&rootOrderNo="
                + requestParam.rootOrderNo + "&transactionId=" + requestParam.transType + "&skewCode=" + skucode;
                switch (request)
                {
                    case "postRedeemAmtURL":
                       
                        string postRedeemAmtURL = configuration.AppSettings.Settings[request].Value;
                        return baseURL + postRedeemAmtURL + urlParams;
                    // For the remaining cases transactionId is the request name itself, e.g.
                    // check_status gives ...&transactionId=check_status&skewCode=719.
                    case "check_status":
                        urlParams = "serviceUserId=" + requestParam.serviceUserId + "&passCode=" + requestParam.passCode + "&rootOrderNo="
                        + requestParam.rootOrderNo + "&transactionId=" + request;
                        string checkStatusURL = configuration.AppSettings.Settings[request].Value;
                        return baseURL + checkStatusURL + urlParams + "&skewCode=" + skucode;
                    case "cancel_transaction":
                        string cancelTransactionURL = configuration.AppSettings.Settings[request].Value;
                        urlParams = "serviceUserId=" + requestParam.serviceUserId + "&passCode=" + requestParam.passCode + "&rootOrderNo="
                       + requestParam.rootOrderNo + "&transactionId=" + request;
                        return baseURL + cancelTransactionURL + urlParams + "&skewCode=" + skucode;
                    case "post_staticqr":
                        string postStaticqrURL = configuration.AppSettings.Settings[request].Value;
                        urlParams = "serviceUserId=" + requestParam.serviceUserId + "&passCode=" + requestParam.passCode + "&rootOrderNo="
                       + requestParam.rootOrderNo + "&transactionId=" + request;
                        return baseURL + postStaticqrURL + urlParams + "&skewCode=" + skucode;
                }
            }
            catch (Exception ex)
            {

            }
            // Reached for a request name outside the switch, or after any failure such as a
            // missing config key.
            return "";
        }

        /// <summary>
        /// The argument is ignored; a new instance is filled from the database.
        /// </summary>
        public RequestParams FetchParamValues(RequestParams requestParam)
        {
            try {
            requestParam = new RequestParams();
            sqlmodel = new SQLModel(requestBody.productname);
            requestParam.serviceUserId = sqlmodel.fetchData("select TOP 1 addon_service_user_id from addon_saas_config where addon_prod_code ="+ skucode, "base");
            requestParam.passCode = sqlmodel.fetchData("select TOP 1 addon_passcode from addon_saas_config where addon_prod_code =" + skucode, "base");
            // Hyphens are stripped from the value, so A-12-3 becomes A123.
            requestParam.rootOrderNo= sqlmodel.fetchData("select MSM_RAD_LIC_NO from med_shop_mast where msm_default = 1", "base").Replace("-","");
            // Any empty value yields null instead of a partly filled object.
            if (requestParam.serviceUserId == "" || requestParam.passCode == "" || requestParam.rootOrderNo == "")
            {
                requestParam = null;
            }
            } catch (Exception ex)
            {
                requestParam = null;
            }
            return requestParam;
        }
        /// <summary>
        /// Used both as the addon_prod_code filter in the credential queries and as the skewCode
        /// query parameter.
        /// </summary>
        public const int skucode = 719;
    }
}

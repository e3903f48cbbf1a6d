/*
 * Payment dialog that posts a request body to the Benow API through ApiClass and keeps the latest
 * outcome of the request body, as JSON, in result. The constructor first marks the request as
 * failed, so result reports failure until a post answers. Modes 3 and 4 post a status check or a
 * cancellation at once and build no controls. Other modes build the form, where the amount is
 * checked against amountFromPos before a static QR or a payment request is posted.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

namespace BenowIntegration
{
    public class sales : Form
    {
        public JObject result;
        RequestBody requestBody;
        ApiClass api;
        TextBox txtAmount, txtVpa;
        Label lblMessage;

        public sales(RequestBody requestBody)
        {
            this.requestBody = requestBody;
            requestBody.status = "failure";
            result = JObject.FromObject(requestBody);
            api = new ApiClass(requestBody);
            if (requestBody.mode == "3")
            {
                post("check_status", "check_status");
            }
            else if (requestBody.mode == "4")
            {
                post("cancel_transaction", "cancel_transaction");
            }
            else
            {
                InitializeComponent();
            }
        }

        void InitializeComponent()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            txtAmount = new TextBox { Name = "txtAmount", Text = requestBody.amount };
            txtVpa = new TextBox { Name = "txtVpa", Width = 200 };
            lblMessage = new Label { Name = "lblMessage", AutoSize = true };
            Button btnSend = new Button { Name = "btnSend", Text = "Send request", AutoSize = true };
            Button btnCheck = new Button { Name = "btnCheck", Text = "Check status", AutoSize = true };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel payment", AutoSize = true };
            btnSend.Click += (s, e) => sendRequest();
            btnCheck.Click += (s, e) => { if (post("check_status", "check_status")) Close(); };
            btnCancel.Click += (s, e) => { post("cancel_transaction", "cancel_transaction"); Close(); };
            panel.Controls.AddRange(new Control[] {
                new Label { Text = "Bill no: " + requestBody.billId, AutoSize = true },
                new Label { Text = "Customer: " + requestBody.custName + ", " + requestBody.mobileNumber, AutoSize = true },
                new Label { Text = "Amount", AutoSize = true }, txtAmount,
                new Label { Text = "UPI id", AutoSize = true }, txtVpa,
                lblMessage, btnSend, btnCheck, btnCancel });
            Controls.Add(panel);
            Text = requestBody.mode == "2" ? "Benow static QR payment" : "Benow UPI payment request";
            ClientSize = new System.Drawing.Size(320, 340);
            StartPosition = FormStartPosition.CenterScreen;
        }

        void sendRequest()
        {
            decimal amount;
            // The amount must parse, be above zero and not exceed amountFromPos. A failed check
            // leaves requestBody unchanged and posts nothing.
            if (!decimal.TryParse(txtAmount.Text, out amount) || amount <= 0 || amount > decimal.Parse(requestBody.amountFromPos))
            {
                lblMessage.Text = "Enter an amount above 0 and not above " + requestBody.amountFromPos;
                return;
            }
            requestBody.amount = txtAmount.Text;
            // For example, with amountFromPos "250" and amount 100.50, unpaidBalance becomes
            // "149.50".
            requestBody.unpaidBalance = (decimal.Parse(requestBody.amountFromPos) - amount).ToString();
            requestBody.vpa = txtVpa.Text.Trim() == "" ? "DEFAULT" : txtVpa.Text.Trim();
            if (requestBody.mode == "2")
            {
                post("post_staticqr", "post_staticqr");
            }
            else
            {
                post("postRedeemAmtURL", "payment_request");
            }
        }

        bool post(string request, string trans_type)
        {
            JObject answer = api.postRequest(new JSONFormat(request, requestBody).JSONString(), request, trans_type) as JObject;
            // A reply that is not a JObject, including null, is recorded as a failure with the
            // missing-credentials message.
            requestBody.status = answer == null ? "failure" : (string)answer["status"];
            requestBody.message = answer == null ? "Benow credentials or licence number not found" : (string)answer["message"];
            result = JObject.FromObject(requestBody);
            // In modes 3 and 4 no controls exist, so the label is skipped.
            if (lblMessage != null)
            {
                lblMessage.Text = requestBody.message;
            }
            return requestBody.status == "success";
        }
    }
}

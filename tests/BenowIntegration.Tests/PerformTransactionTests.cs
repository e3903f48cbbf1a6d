/*
 * xUnit tests that call PerformTransaction as the host does, once for each TxnMode, against the
 * endpoints and SQL database named in BenowIntegration.config. For dialog modes, perform drives
 * the open sales form from a timer with a one-shot cashier action. pendingBill leaves a bill
 * pending so that the status check and cancel modes have something to act on.
 */
using BenowIntegration;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

public class PerformTransactionTests
{
    /// <summary>
    /// Builds lenient JSON with single quotes and unquoted names, an amount of 250 and a customer.
    /// Passing an empty clientdet drops the machine and operator details.
    /// </summary>
    static string json(string mode, string bill, string clientdet = ",clientdet:{machineName:'C1',operatorName:'op'}")
    {
        return "{TxnMode:'" + mode + "',ProductName:'MEDSHOP',Pos_ref_no:'" + bill + "',Amount:'250',customer:{mobile:'9800000001',name:'Asha'}" + clientdet + "}";
    }

    static string newBill()
    {
        // "T" plus ten hex characters from a new GUID, so each test works on a bill not used
        // before.
        return "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    // Runs PerformTransaction as the host does; a cashier works the dialog once it is open, and a dialog left open fails the test.
    static JObject perform(string input, Action<sales> cashier = null)
    {
        Exception error = null;
        // A Forms timer ticks only while a message loop runs on this thread. Every 500 ms it looks
        // for an open sales form.
        Timer timer = new Timer { Interval = 500 };
        timer.Tick += (s, e) =>
        {
            sales form = Application.OpenForms.OfType<sales>().FirstOrDefault();
            if (form == null) return;
            try
            {
                if (cashier == null) throw new Exception("dialog left open");
                // The cashier is cleared before it runs, so it acts at most once. A later tick
                // that still finds the form open throws "dialog left open".
                Action<sales> once = cashier;
                cashier = null;
                once(form);
            }
            catch (Exception ex)
            {
                // Only the first error is kept. Closing the form lets PerformTransaction return so
                // that the error can be rethrown below.
                error = error ?? ex;
                form.Close();
            }
        };
        timer.Start();
        string result = new BenowIntegrationClass().PerformTransaction(input);
        // The timer is disposed before the result is checked, so no tick reaches a later test.
        timer.Dispose();
        if (error != null) throw error;
        return JObject.Parse(result);
    }

    static string type(Form form, string name, string text = null)
    {
        // Find searches nested controls such as the panel by Name. Buttons are clicked, other
        // controls take the text, and a null text changes nothing. The label message is returned
        // so callers can assert on the outcome of a post.
        Control control = form.Controls.Find(name, true)[0];
        if (control is Button) ((Button)control).PerformClick();
        else if (text != null) control.Text = text;
        return form.Controls.Find("lblMessage", true)[0].Text;
    }

    static void pay(string bill)
    {
        string baseURL = ConfigurationManager.OpenMappedMachineConfiguration(new ConfigurationFileMap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BenowIntegration.config"))).AppSettings.Settings["alertURL"].Value;
        // Uses the static ApiClass.requestParam.rootOrderNo, so this must follow a send for the
        // same bill.
        new WebClient().UploadString(baseURL + "pay?rootOrderNo=" + ApiClass.requestParam.rootOrderNo + "&billId=" + bill, "");
    }

    // Sends a payment request for a new bill and closes the dialog while the payment is pending.
    static string pendingBill()
    {
        string bill = newBill();
        // Sending and then closing without a status check leaves the bill pending.
        perform(json("1", bill), form => { type(form, "btnSend"); form.Close(); });
        return bill;
    }

    [Fact]
    public void upiRequestIsPaidAndClosesOnCheckStatus()
    {
        string bill = newBill();
        JObject result = perform(json("1", bill), form =>
        {
            type(form, "txtAmount", "");
            // An empty amount is rejected, and a check before any send finds no bill.
            Assert.StartsWith("Enter an amount", type(form, "btnSend"));
            Assert.Equal("Unknown bill or transaction", type(form, "btnCheck"));
            type(form, "txtAmount", "250");
            type(form, "txtVpa", "asha@upi");
            Assert.Contains("asha@upi", type(form, "btnSend"));
            Assert.Equal("Payment pending", type(form, "btnCheck"));
            // A pending check leaves the dialog open.
            Assert.Equal(DialogResult.None, form.DialogResult);
            pay(bill);
            // Once the bill is paid, a successful check closes the dialog, so the cashier does not
            // close it.
            type(form, "btnCheck");
        });
        Assert.Equal("success", (string)result["status"]);
        Assert.Equal("asha@upi", (string)result["vpa"]);
    }

    [Fact]
    public void staticQrForPartOfTheBillLeavesTheRestUnpaid()
    {
        JObject result = perform(json("2", newBill()), form =>
        {
            type(form, "txtAmount", "100.50");
            type(form, "btnSend");
            form.Close();
        });
        Assert.Equal("pending", (string)result["status"]);
        // 250 minus 100.50 leaves 149.50 unpaid.
        Assert.Equal("149.50", (string)result["unpaidBalance"]);
    }

    [Fact]
    public void checkStatusAnswersForSentAndUnknownBills()
    {
        Assert.Equal("pending", (string)perform(json("3", pendingBill()))["status"]);
        Assert.Equal("failure", (string)perform(json("3", newBill()))["status"]);
    }

    [Fact]
    public void cancelTransactionCancelsAPendingBill()
    {
        string bill = pendingBill();
        Assert.Equal("Transaction cancelled", (string)perform(json("4", bill))["message"]);
        Assert.Equal("cancelled", (string)perform(json("3", bill))["status"]);
    }

    [Fact]
    public void withoutCredentialsOrLicenceNumberNoRequestIsSent()
    {
        string bill = pendingBill();
        // A different product name produces the missing-credentials message.
        Assert.Equal("Benow credentials or licence number not found", (string)perform(json("3", bill).Replace("MEDSHOP", "PHARMA"))["message"]);
        SQLModel pos = new SQLModel("MEDSHOP");
        // Changes the msm_default rows from 1 to 2. The finally block puts them back even when the
        // assert fails.
        pos.fetchData("update med_shop_mast set msm_default = 2 where msm_default = 1", "base");
        try
        {
            Assert.Equal("Benow credentials or licence number not found", (string)perform(json("4", bill))["message"]);
        }
        finally
        {
            pos.fetchData("update med_shop_mast set msm_default = 1 where msm_default = 2", "base");
        }
    }

    [Fact]
    public void invalidModeAndInputFail()
    {
        JObject result = perform("{TxnMode:'9'}");
        Assert.Equal("failure", (string)result["status"]);
        Assert.Equal("Invalid TxnMode", (string)result["message"]);
        // Input that is not JSON reports Newtonsoft's parse error as the message.
        result = perform("not json");
        Assert.Equal("failure", (string)result["status"]);
        Assert.Contains("Unexpected character", (string)result["message"]);
    }

    [Fact]
    public void withoutClientDetailsTheAuditDatabaseNamesMachineAndOperator()
    {
        // With clientdet omitted, the machine and operator names are expected to come from the
        // database.
        JObject result = perform(json("3", newBill(), ""));
        Assert.Equal("POS-SERVER", (string)result["machineName"]);
        Assert.Equal("cashier1", (string)result["operatorName"]);
    }
}

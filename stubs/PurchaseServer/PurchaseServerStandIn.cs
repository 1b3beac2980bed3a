// Stand-in for the Bangladeshi purchase server that PurchaseServer.cs calls (GP, Robi, bKash and the
// general pending/confirm endpoints). An HttpListener on 127.0.0.1 and a free port, in-process. Every
// payment is answered unpaid unless a test approved the paying phone number or the transaction; a Robi
// number counts as registered only after Register (the registration SMS cannot reach it here). The GP PIN
// it "sends" by SMS is written to the log.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

namespace StandIns
{
    public class PurchaseServerStandIn
    {
        class GpSession { public string phone, token, pin; }
        class BkashPayment { public string transactionID, phone; public bool visited; }

        static PurchaseServerStandIn running;

        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly System.Random random = new System.Random();
        readonly List<string> requests = new List<string>();
        readonly HashSet<string> approved = new HashSet<string>();
        readonly HashSet<string> registered = new HashSet<string>();
        readonly HashSet<string> paid = new HashSet<string>();
        readonly Dictionary<string, GpSession> gpSessions = new Dictionary<string, GpSession>();
        readonly Dictionary<string, BkashPayment> payments = new Dictionary<string, BkashPayment>();

        /// <summary>Scheme, host and port, without a trailing slash.</summary>
        public string Url { get; private set; }

        /// <summary>Path and query of every request received, in order.</summary>
        public string[] Requests { get { lock (gate) return requests.ToArray(); } }

        /// <summary>The running server, started on first use.</summary>
        public static PurchaseServerStandIn Start()
        {
            lock (typeof(PurchaseServerStandIn))
            {
                if (running == null) running = new PurchaseServerStandIn();
                return running;
            }
        }

        PurchaseServerStandIn()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                try
                {
                    listener.Prefixes.Clear();
                    listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    listener.Start();
                    Url = "http://127.0.0.1:" + port;
                    break;
                }
                catch (HttpListenerException) when (attempt < 5) { }
            }
            new Thread(Serve) { IsBackground = true, Name = "PurchaseServerStandIn" }.Start();
        }

        /// <summary>Test hook: payments from this phone number, or for this transaction id, go through.</summary>
        public void Approve(string phoneOrTransactionID) { lock (gate) approved.Add(phoneOrTransactionID); }

        /// <summary>Test (or driving program) hook: the number sent the registration SMS.</summary>
        public void Register(string phone) { lock (gate) registered.Add(phone); }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception e) { Debug.LogError("Purchase server: " + e.Message); }
                finally { ctx.Response.Close(); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            var q = ctx.Request.QueryString;
            string path = ctx.Request.Url.AbsolutePath;
            lock (gate)
            {
                requests.Add(ctx.Request.Url.PathAndQuery);
                switch (path + "?" + q["func"])
                {
                    case "/wreckingmad/gp/gp.php?GetToken": GpToken(ctx, q); return;
                    case "/wreckingmad/gp/gp.php?Purchase": GpPurchase(ctx, q); return;
                    case "/wreckingmad/robi/robi.php?CheckRegistration":
                        Json(ctx, new { statusCode = registered.Contains(q["phoneNumber"] ?? "") ? 200 : 404 });
                        return;
                    case "/wreckingmad/robi/robi.php?Purchase": RobiPurchase(ctx, q); return;
                    case "/wreckingmad/bkash/ghoori.php?RequestPurchase": BkashRequest(ctx, q); return;
                    case "/wreckingmad/bkash/ghoori.php?PaymentStatus": BkashStatus(ctx, q); return;
                    case "/wreckingmad/general/general.php?PendingPurchase":
                        bool done = IsPaid(q["transactionID"], null);
                        Json(ctx, new { statusCode = done ? 200 : 404, message = done ? "Paid" : "No payment for this transaction" });
                        return;
                    case "/wreckingmad/general/general.php?ConfirmPurchase":
                        bool held = IsPaid(q["transactionID"], null);
                        Json(ctx, new { statusCode = held ? 200 : 404, message = held ? "Confirmed" : "No paid transaction with this id" });
                        return;
                }
                BkashPayment payment;
                string paymentID = q["paymentID"] ?? "";
                if (path == "/wreckingmad/bkash/pay" && payments.TryGetValue(paymentID, out payment))
                {
                    payment.visited = true;
                    ctx.Response.Redirect(Url + "/wreckingmad/bkash/ghooriConfirmation?paymentID=" + Uri.EscapeDataString(paymentID));
                    return;
                }
                if (path == "/wreckingmad/bkash/ghooriConfirmation")
                {
                    Page(ctx, 200, "<html><body>Payment session ended.</body></html>");
                    return;
                }
                Page(ctx, 404, "Not found");
            }
        }

        bool IsPaid(string transactionID, string phone)
        {
            if (transactionID != null && (paid.Contains(transactionID) || approved.Contains(transactionID))) return true;
            return phone != null && approved.Contains(phone);
        }

        void GpToken(HttpListenerContext ctx, NameValueCollection q)
        {
            string phone = q["phone"] ?? "";
            if (phone.Length != 11 || !ulong.TryParse(phone, out _))
            {
                Json(ctx, new { statusCode = 400, message = "Invalid phone number", token = "", otpTransactionID = "" });
                return;
            }
            var session = new GpSession { phone = phone, token = Guid.NewGuid().ToString("N"), pin = random.Next(0, 10000).ToString("0000") };
            string otpTransactionID = "GP" + DateTime.UtcNow.Ticks + random.Next(1000, 10000);
            gpSessions[otpTransactionID] = session;
            Debug.Log("Purchase server: SMS to " + phone + ": your PIN is " + session.pin);
            Json(ctx, new { statusCode = 200, message = "PIN sent", token = session.token, otpTransactionID });
        }

        void GpPurchase(HttpListenerContext ctx, NameValueCollection q)
        {
            string id = q["otpTransID"] ?? "";
            GpSession session;
            int status;
            if (!gpSessions.TryGetValue(id, out session) || session.token != q["token"] || session.phone != q["phone"]) status = 52037;
            else if (session.pin != q["transactionPin"]) status = 52038;
            else if (IsPaid(id, session.phone)) { status = 200; paid.Add(id); }
            else status = 52035;
            Json(ctx, new { statusCode = status, message = status == 200 ? "Charged" : "Not charged", transactionID = id, dbInsertion = status == 200 });
        }

        void RobiPurchase(HttpListenerContext ctx, NameValueCollection q)
        {
            string id = q["transactionID"] ?? "";
            string phone = q["phoneNumber"] ?? "";
            int status = !registered.Contains(phone) ? 1308 : IsPaid(id, phone) ? 200 : 1326;
            if (status == 200) paid.Add(id);
            Json(ctx, new { statusCode = status, dbInsertion = status == 200, message = status == 200 ? "Charged" : "Not charged" });
        }

        void BkashRequest(HttpListenerContext ctx, NameValueCollection q)
        {
            string paymentId = Guid.NewGuid().ToString("N");
            var payment = new BkashPayment { transactionID = q["transactionID"] ?? "", phone = q["phoneNumber"] ?? "" };
            payments[paymentId] = payment;
            Json(ctx, new
            {
                statusCode = 200,
                paymentUrl = Url + "/wreckingmad/bkash/pay?paymentID=" + paymentId,
                paymentId,
                transactionID = payment.transactionID,
                phone = payment.phone
            });
        }

        void BkashStatus(HttpListenerContext ctx, NameValueCollection q)
        {
            BkashPayment payment;
            bool done = payments.TryGetValue(q["paymentID"] ?? "", out payment) && payment.visited
                        && payment.transactionID == q["transactionID"] && IsPaid(payment.transactionID, payment.phone);
            if (done) paid.Add(payment.transactionID);
            Json(ctx, new { status = done ? 200 : 402, message = done ? "Completed" : "Payment not completed" });
        }

        static void Json(HttpListenerContext ctx, object body)
        {
            ctx.Response.ContentType = "application/json";
            Write(ctx, 200, JsonConvert.SerializeObject(body));
        }

        static void Page(HttpListenerContext ctx, int status, string html)
        {
            ctx.Response.ContentType = "text/html";
            Write(ctx, status, html);
        }

        static void Write(HttpListenerContext ctx, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}

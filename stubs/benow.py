"""Stand-in for the Benow UPI payment API, a payment service that is not rebuilt here: HTTP on the loopback port
of alertURL in BenowIntegration.config, transactions kept in memory by rootOrderNo and billId.
It never marks a bill paid by itself: only POST /pay?rootOrderNo=..&billId=.. (the customer paying) does."""
import json, os, re
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

config = open(os.path.join(os.path.dirname(os.path.abspath(__file__)), '../src/BenowIntegration/BenowIntegration/BenowIntegration.config')).read()
port = int(re.search(r'"alertURL" value="\w+://[^:/]+:(\d+)', config).group(1))
bills = {}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        body = json.loads(self.rfile.read(int(self.headers.get('Content-Length', 0))) or '{}')
        key = (q.get('rootOrderNo'), q.get('billId', body.get('billId')))
        bill, kind = bills.get(key), q.get('transactionId')
        if url.path == '/pay':
            answer = ('failure', 'No pending payment for this bill')
            if bill == 'pending':
                bills[key] = 'success'
                answer = ('success', 'Payment received')
        elif not q.get('serviceUserId') or not q.get('passCode'):
            answer = ('failure', 'Invalid service user or passcode')
        elif kind in ('payment_request', 'upi_request', 'post_staticqr'):
            bills[key] = 'pending'
            to = body['customer']['vpa'] if kind == 'upi_request' else body['customer']['mobile']
            answer = ('pending', 'Payment request of %s sent to %s' % (body['amount'], to))
        elif bill is None or kind not in ('check_status', 'cancel_transaction'):
            answer = ('failure', 'Unknown bill or transaction')
        elif kind == 'check_status':
            answer = (bill, 'Payment ' + bill)
        elif bill == 'pending':
            bills[key] = 'cancelled'
            answer = ('cancelled', 'Transaction cancelled')
        else:
            answer = ('failure', 'Bill already ' + ('paid' if bill == 'success' else bill))
        data = json.dumps({'status': answer[0], 'message': answer[1]}).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()

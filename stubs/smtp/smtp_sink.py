#!/usr/bin/env python3
"""Local mail sink for the tests: a real SMTP server (Python's standard smtpd) that accepts every
message for any recipient and stores each one as a JSON file in DIR: envelope sender ("from") and
recipients ("rcpt"), the decoded Subject and plain-text body, and the raw message.
Usage: smtp_sink.py DIR [PORT]   (listens on 127.0.0.1, port 25 by default)"""
import email, email.policy, json, os, sys, time, warnings
warnings.simplefilter("ignore", DeprecationWarning)
import asyncore, smtpd


class Sink(smtpd.SMTPServer):
    def process_message(self, peer, mailfrom, rcpttos, data, **kwargs):
        msg = email.message_from_bytes(data, policy=email.policy.default)
        body = msg.get_body(("plain",))
        rec = {"from": mailfrom, "rcpt": rcpttos, "subject": str(msg["subject"] or ""),
               "body": body.get_content() if body else "", "raw": data.decode("utf-8", "replace")}
        path = os.path.join(sys.argv[1], "%d.json" % time.time_ns())
        with open(path + ".tmp", "w", encoding="utf-8") as f:
            json.dump(rec, f)
        os.replace(path + ".tmp", path)


if __name__ == "__main__":
    os.makedirs(sys.argv[1], exist_ok=True)
    Sink(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 25), None, decode_data=False)
    asyncore.loop()

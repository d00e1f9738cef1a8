"""Stand-in for an SMTP server (the mail server of DigPilotEMailClass.SendSystemMessage).

Listens on 127.0.0.1:PORT, takes mail over plain SMTP (EHLO/HELO, MAIL, RCPT, DATA, RSET, NOOP, QUIT;
no authentication, no TLS, no relaying) and keeps each received message as a file in FOLDER:
the envelope sender and recipients as X-Envelope-From/X-Envelope-To lines, then the message as it came.

Usage: python3 smtp_sink.py PORT FOLDER   (PORT 0 takes a free port)
Once it listens it prints one line: "SmtpSink ready on 127.0.0.1:<port>".
"""

import itertools
import os
import socketserver
import sys
import threading
import time

_counter = itertools.count(1)
_counter_lock = threading.Lock()


class SmtpHandler(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode("ascii"))
        self.wfile.flush()

    def handle(self):
        self.reply("220 127.0.0.1 SmtpSink ready")
        sender, recipients = None, []
        while True:
            raw = self.rfile.readline()
            if not raw:
                return
            line = raw.decode("utf-8", "replace").rstrip("\r\n")
            verb = line[:4].upper()
            if verb == "EHLO":
                self.reply("250-127.0.0.1")
                self.reply("250 8BITMIME")
            elif verb == "HELO":
                self.reply("250 127.0.0.1")
            elif verb == "MAIL":
                sender, recipients = _address(line), []
                self.reply("250 OK")
            elif verb == "RCPT":
                if sender is None:
                    self.reply("503 MAIL first")
                else:
                    recipients.append(_address(line))
                    self.reply("250 OK")
            elif verb == "DATA":
                if not recipients:
                    self.reply("503 RCPT first")
                    continue
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                body = self.read_data()
                if body is None:
                    return
                self.server.store(sender, recipients, body)
                sender, recipients = None, []
                self.reply("250 OK queued")
            elif verb == "RSET":
                sender, recipients = None, []
                self.reply("250 OK")
            elif verb == "NOOP":
                self.reply("250 OK")
            elif verb == "QUIT":
                self.reply("221 Bye")
                return
            else:
                self.reply("502 Command not implemented")

    def read_data(self):
        lines = []
        while True:
            raw = self.rfile.readline()
            if not raw:
                return None
            if raw in (b".\r\n", b".\n"):
                return b"".join(lines)
            if raw.startswith(b"."):
                raw = raw[1:]
            lines.append(raw)


def _address(line):
    value = line.split(":", 1)[1].strip() if ":" in line else ""
    if value.startswith("<") and ">" in value:
        value = value[1:value.index(">")]
    return value


class SmtpSink(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True

    def __init__(self, port, folder):
        super().__init__(("127.0.0.1", port), SmtpHandler)
        self.folder = folder

    def store(self, sender, recipients, body):
        with _counter_lock:
            number = next(_counter)
        name = "%d-%04d.eml" % (int(time.time() * 1000), number)
        envelope = "X-Envelope-From: %s\r\nX-Envelope-To: %s\r\n" % (sender, ", ".join(recipients))
        path = os.path.join(self.folder, name)
        with open(path + ".part", "wb") as f:
            f.write(envelope.encode("utf-8") + body)
        os.replace(path + ".part", path)


def main():
    if len(sys.argv) != 3:
        sys.exit("usage: smtp_sink.py PORT FOLDER")
    port, folder = int(sys.argv[1]), sys.argv[2]
    os.makedirs(folder, exist_ok=True)
    with SmtpSink(port, folder) as server:
        print("SmtpSink ready on 127.0.0.1:%d" % server.server_address[1], flush=True)
        try:
            server.serve_forever()
        except KeyboardInterrupt:
            pass


if __name__ == "__main__":
    main()

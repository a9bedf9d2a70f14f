#!/usr/bin/env python3
"""Stand-in for the mail servers the program sends through (stdlib only).

Replaces the user's SMTP server (EHLO/HELO, AUTH LOGIN/PLAIN, MAIL, RCPT, DATA, RSET, NOOP, QUIT; no TLS) and
the POP3 server used for POP-before-SMTP (USER, PASS, STAT, NOOP, QUIT). Each accepted message is written as
one file <folder>/<n>.eml (the message as received, after X-Stub-Envelope-From/-To/-Auth lines), so a test can
read it. Accounts come from the "mail" section of stubs/data/shop.json.
Usage: mail.py [--smtp 10025] [--pop 10110] [--dir stubs/data/state/mail] [--require-auth] [--require-pop SECONDS]
  --require-auth      refuse MAIL until AUTH succeeded
  --require-pop N     refuse MAIL unless a POP login succeeded in the last N seconds (POP-before-SMTP)
"""
import argparse, base64, binascii, json, os, socketserver, threading, time

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, "data", "shop.json"), encoding="utf-8") as f:
    ACCOUNT = json.load(f)["mail"]
ap = argparse.ArgumentParser()
ap.add_argument("--smtp", type=int, default=int(os.environ.get("STUB_SMTP_PORT", "10025")))
ap.add_argument("--pop", type=int, default=int(os.environ.get("STUB_POP_PORT", "10110")))
ap.add_argument("--dir", default=os.path.join(os.environ.get("STUB_STATE", os.path.join(HERE, "data", "state")), "mail"))
ap.add_argument("--require-auth", action="store_true")
ap.add_argument("--require-pop", type=int, default=0)
ARGS = ap.parse_args()
lock = threading.Lock()
last_pop = [0.0]


class Lines(socketserver.StreamRequestHandler):
    def say(self, text):
        self.wfile.write((text + "\r\n").encode("ascii"))

    def lines(self):
        while True:
            raw = self.rfile.readline(65536)
            if not raw:
                return
            yield raw.rstrip(b"\r\n")


class Pop(Lines):
    def handle(self):
        self.say("+OK stub POP3 ready")
        user = None
        for line in self.lines():
            cmd, _, arg = line.decode("utf-8", "replace").partition(" ")
            cmd = cmd.upper()
            if cmd == "USER":
                user = arg
                self.say("+OK")
            elif cmd == "PASS":
                if user == ACCOUNT["pop_user"] and arg == ACCOUNT["pop_password"]:
                    last_pop[0] = time.time()
                    self.say("+OK logged in")
                else:
                    self.say("-ERR authentication failed")
                    user = None
            elif cmd == "STAT":
                files = [os.path.join(ARGS.dir, n) for n in os.listdir(ARGS.dir) if n.endswith(".eml")]
                self.say("+OK %d %d" % (len(files), sum(map(os.path.getsize, files))))
            elif cmd == "NOOP":
                self.say("+OK")
            elif cmd == "QUIT":
                self.say("+OK bye")
                return
            else:
                self.say("-ERR unknown command")


class Smtp(Lines):
    def ask(self, prompt):
        self.say("334 " + base64.b64encode(prompt.encode()).decode())
        return next(self.lines(), b"").decode("ascii", "replace")

    def auth(self, arg):
        mech, _, first = arg.partition(" ")
        try:
            if mech.upper() == "LOGIN":
                user = base64.b64decode(first or self.ask("Username:")).decode()
                pw = base64.b64decode(self.ask("Password:")).decode()
            elif mech.upper() == "PLAIN":
                _, user, pw = base64.b64decode(first or self.ask("")).decode().split("\0")
            else:
                return self.say("504 unrecognized authentication type")
        except (binascii.Error, ValueError, UnicodeDecodeError):
            return self.say("501 cannot decode")
        if user == ACCOUNT["smtp_user"] and pw == ACCOUNT["smtp_password"]:
            self.user = user
            return self.say("235 authentication successful")
        self.say("535 authentication failed")

    def handle(self):
        self.say("220 stub.local ESMTP stand-in")
        self.user, frm, rcpt = None, None, []
        for line in self.lines():
            cmd, _, arg = line.decode("utf-8", "replace").partition(" ")
            cmd = cmd.upper()
            if cmd == "EHLO":
                self.wfile.write(b"250-stub.local\r\n250-AUTH LOGIN PLAIN\r\n250-8BITMIME\r\n250 SIZE 10485760\r\n")
            elif cmd == "HELO":
                self.say("250 stub.local")
            elif cmd == "AUTH":
                self.auth(arg)
            elif cmd == "MAIL":
                if ARGS.require_auth and not self.user:
                    self.say("530 authentication required")
                elif ARGS.require_pop and time.time() - last_pop[0] > ARGS.require_pop:
                    self.say("553 relaying denied: POP before SMTP required")
                else:
                    frm, rcpt = arg.split(":", 1)[1].strip(), []
                    self.say("250 ok")
            elif cmd == "RCPT":
                if frm is None:
                    self.say("503 need MAIL first")
                else:
                    rcpt.append(arg.split(":", 1)[1].strip())
                    self.say("250 ok")
            elif cmd == "DATA":
                if not rcpt:
                    self.say("503 need RCPT first")
                    continue
                self.say("354 end data with <CR><LF>.<CR><LF>")
                body = []
                for l in self.lines():
                    if l == b".":
                        break
                    body.append(l[1:] if l.startswith(b".") else l)
                self.store(frm, rcpt, b"\r\n".join(body) + b"\r\n")
                self.say("250 ok queued")
                frm, rcpt = None, []
            elif cmd == "RSET":
                frm, rcpt = None, []
                self.say("250 ok")
            elif cmd == "NOOP":
                self.say("250 ok")
            elif cmd == "QUIT":
                self.say("221 bye")
                return
            else:
                self.say("502 command not implemented")

    def store(self, frm, rcpt, data):
        head = "X-Stub-Envelope-From: %s\r\nX-Stub-Envelope-To: %s\r\nX-Stub-Auth: %s\r\n" % (frm, ", ".join(rcpt), self.user or "")
        with lock:
            n = 1 + max([int(x[:-4]) for x in os.listdir(ARGS.dir) if x[:-4].isdigit()] or [0])
            path = os.path.join(ARGS.dir, "%04d.eml" % n)
            with open(path + ".tmp", "wb") as f:
                f.write(head.encode("ascii", "replace") + data)
            os.replace(path + ".tmp", path)


def serve(port, handler):
    srv = socketserver.ThreadingTCPServer(("127.0.0.1", port), handler)
    srv.daemon_threads = True
    threading.Thread(target=srv.serve_forever, daemon=True).start()


if __name__ == "__main__":
    os.makedirs(ARGS.dir, exist_ok=True)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    serve(ARGS.smtp, Smtp)
    serve(ARGS.pop, Pop)
    print("mail stand-in: SMTP 127.0.0.1:%d, POP3 127.0.0.1:%d, folder %s" % (ARGS.smtp, ARGS.pop, ARGS.dir), flush=True)
    while True:
        time.sleep(3600)

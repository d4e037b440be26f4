# Stand-in for the company's mail server: an SMTP server on this machine (aiosmtpd, Debian python3-aiosmtpd)
# that offers STARTTLS with a certificate made for 127.0.0.1, takes the login of the mail account in the seed
# (OADM."U_MailID" / "U_MailPwd"), and appends each message it is given to the log file.
# Usage: mail.py PORT CERT KEY USER PASSWORD LOGFILE
import asyncio, ssl, sys
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

port, cert, key, user, password, logfile = sys.argv[1:7]

class Handler:
    async def handle_DATA(self, server, session, envelope):
        with open(logfile, "a") as log:
            log.write("From: %s\nTo: %s\n%s\n.\n" % (envelope.mail_from, ", ".join(envelope.rcpt_tos),
                                                      envelope.content.decode("utf-8", "replace")))
        return "250 OK"

def authenticator(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=auth_data.login.decode() == user and auth_data.password.decode() == password)

context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
Controller(Handler(), hostname="127.0.0.1", port=int(port), tls_context=context, require_starttls=True,
           authenticator=authenticator, auth_require_tls=True).start()
asyncio.get_event_loop().run_forever()

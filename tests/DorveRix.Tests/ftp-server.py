# The FTP server that FtpClient's test talks to: pyftpdlib on 127.0.0.1:21, user dorverix,
# password ftp-pass, serving /tmp/dorverix-ftp. It answers SIZE in ASCII mode, as most servers do,
# because Mono's FtpWebRequest asks for SIZE without switching to binary first.
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        mode, self._current_type = self._current_type, "i"
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = mode


Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user("dorverix", "ftp-pass", "/tmp/dorverix-ftp", perm="elradfmwMT")
FTPServer(("127.0.0.1", 21), Handler).serve_forever()

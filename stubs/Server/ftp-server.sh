#!/bin/sh
# Starts the FTP server that stands in for the game's FTP host (FTPController uploads a locked
# player's save there): pyftpdlib, a real FTP server from Debian's packages, on 127.0.0.1,
# writable by one user. It runs in the foreground until stopped.
# Usage: ftp-server.sh PORT FOLDER USER PASSWORD
set -e
if [ $# -ne 4 ]; then
    echo "usage: $0 PORT FOLDER USER PASSWORD" >&2
    exit 2
fi
# Debian's package goes to the system Python, which may not be the first python3 on PATH.
# A new machine has no package lists yet, so they are fetched first.
if ! /usr/bin/python3 -c 'import pyftpdlib' 2>/dev/null; then
    apt-get update
    apt-get install -y python3-pyftpdlib
fi
mkdir -p "$2"
exec /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$1" -w -d "$2" -u "$3" -P "$4"

#!/bin/sh
# Stand-in for a printer: a CUPS queue named Plotter (A4 by default) that only answers the program's
# questions about paper and orientation. Its device is a port on this machine that nothing listens
# on; no job is ever sent to it, since the viewer stand-in does the printing.
set -e
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    cupsd
fi
n=0
until lpstat -r 2>/dev/null | grep -q "is running"; do
    n=$((n + 1))
    [ "$n" -le 50 ] || { echo "cupsd does not answer" >&2; exit 1; }
    sleep 0.2
done
lpadmin -p Plotter -E -v socket://localhost:9 -m drv:///sample.drv/generic.ppd -o PageSize=A4

#!/usr/bin/env bash
# Starts DigPilot Office on this machine: builds it if needed, starts the SQL Server stand-in (its database is
# made from the schema on the first start and kept in $DIGPILOT_DATA between runs) and the SMTP sink, puts the
# Windows Installer stand-in on the PATH and runs the program under Mono. Needs an X display ($DISPLAY).
set -euo pipefail
cd "$(dirname "$0")"
data="${DIGPILOT_DATA:-$HOME/.local/share/DigPilotOffice}"
mkdir -p "$data/mail"

dotnet build -nologo -v q DigPilotOffice.sln

python3 stubs/SqlServer/sqlserver_standin.py --port 14330 --db "$data/cloud.sqlite" \
    --schema DigPilot.DatabaseOperationsDigPilotCloud/Schema > "$data/sqlserver.log" 2>&1 &
sqlserver=$!
python3 stubs/SmtpSink/smtp_sink.py 2525 "$data/mail" > "$data/smtp.log" 2>&1 &
smtp=$!
trap 'kill $sqlserver $smtp 2>/dev/null || true' EXIT
for i in $(seq 1 100); do
    grep -q 'listening on' "$data/sqlserver.log" && grep -q 'ready' "$data/smtp.log" && break
    kill -0 $sqlserver 2>/dev/null || { cat "$data/sqlserver.log"; exit 1; }
    sleep 0.1
done

PATH="$PWD/stubs:$PATH" MSIEXEC_LOG="$data/msiexec.log" MONO_IOMAP=all mono DigPilotOffice/bin/Debug/net48/DigPilotOffice.exe

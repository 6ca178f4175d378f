#!/usr/bin/env bash
# Example run: starts the Ralvitix API stand-in (stubs/RalvitixApi) on 127.0.0.1:5099, copies the sample
# EXTF files into a work folder and runs TaxPilot_Service on them with the culture de-DE.
# Usage: 006_TaxPilotServices/Beispiel/start.sh [work folder]
set -euo pipefail
cd "$(dirname "$0")/../.."
dotnet build Ralvitix.sln -v q -nologo >/dev/null
arbeit=$(realpath -m "${1:-$(mktemp -d)}")
mkdir -p "$arbeit/import" "$arbeit/addison" "$arbeit/api"
cp 006_TaxPilotServices/Beispiel/EXTF_* 006_TaxPilotServices/Beispiel/*.pdf "$arbeit/import/"
cp stubs/Addison/addison-daten/addison.json "$arbeit/addison/"
programm=$PWD/006_TaxPilotServices/bin/Debug/net10.0
RALVITIX_STUB_ADDISON_PFAD=$programm dotnet stubs/RalvitixApi/bin/Debug/net10.0/RalvitixApi.Stub.dll --port 5099 --data "$arbeit/api" >"$arbeit/api.log" 2>&1 &
api=$!
trap 'kill $api' EXIT
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/5099) 2>/dev/null && break; sleep 0.2; done
cat >"$arbeit/TaxPilot_Service.json" <<JSON
{ "Url": "http://127.0.0.1:5099/", "Login": "taxpilot", "Password": "taxpilot", "FirmenId": 1, "FirmenNummer": "1001",
  "LokalerFirmenSpeicherpfad": "$arbeit/import" }
JSON
(cd "$arbeit" && LANG=de_DE.UTF-8 LC_ALL=de_DE.UTF-8 ADDISON_STUB_DATA="$arbeit/addison" dotnet "$programm/TaxPilot_Service.dll" "$arbeit/TaxPilot_Service.json") || true
echo
echo "Api (Mandanten, Zaehler, Loggings): $arbeit/api/state.json"
echo "ADDISON received:                   $arbeit/addison/importe.json"
echo "Import folder (imported files gone): $arbeit/import"
echo "Program log:                        $programm/Logs/"

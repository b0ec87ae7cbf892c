#!/usr/bin/env bash
# Makes the demo card readers of the smart card stand-in (see README.md): one folder per reader,
# each card a <serial>.pfx (PIN = password) beside its certificates as .cer. Also writes the
# validation policy that trusts the demo root, and the test certificates (expired, untrusted).
set -euo pipefail
cd "$(dirname "$0")"
kok=../../src/EllaTo/config/certval-policy-test.xml
veri=../../tests/Security.Tests/veri
t=$(mktemp -d); trap 'rm -rf "$t"' EXIT
openssl req -x509 -newkey rsa:2048 -nodes -keyout $t/kok.key -out $t/kok.pem -days 3650 -sha256 \
  -subj "/C=TR/O=Demo/CN=Demo Kok Sertifikasi" -addext "basicConstraints=critical,CA:TRUE" \
  -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
printf 'basicConstraints=CA:FALSE\nkeyUsage=critical,nonRepudiation\n1.3.6.1.5.5.7.1.3=DER:300a3008060604008e460101\n' > $t/ext
kart() { # okuyucu tc ad pin
  rm -rf "$1"; mkdir -p "$1"
  openssl req -newkey rsa:2048 -nodes -keyout $t/k.key -out $t/k.csr -subj "/C=TR/serialNumber=$2/CN=$3" 2>/dev/null
  openssl x509 -req -in $t/k.csr -CA $t/kok.pem -CAkey $t/kok.key -CAcreateserial -days 3650 -sha256 -extfile $t/ext -out $t/k.pem 2>/dev/null
  seri=$(openssl rand -hex 8 | tr a-f A-F)
  openssl pkcs12 -export -inkey $t/k.key -in $t/k.pem -passout "pass:$4" -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -out "$1/$seri.pfx"
  openssl x509 -in $t/k.pem -outform DER -out "$1/$(echo "$3" | tr ' ' _).cer"
}
kart "ACS ACR38U 00" 12345678901 "AHMET YILMAZ" 123456
kart "ACS ACR38U 01" 10987654321 "AYSE KAYA" 654321
printf '<?xml version="1.0" encoding="UTF-8"?>\n<!-- Validation policy of the SDK stand-in: the roots it trusts, base64 DER. -->\n<policy>\n  <trusted-certificate>%s</trusted-certificate>\n</policy>\n' \
  "$(openssl x509 -in $t/kok.pem -outform DER | base64 -w0)" > $kok
# Test data: a certificate of the demo root that has expired, and one from a root no policy names.
mkdir -p $veri $t/ca; touch $t/ca/index.txt; echo 01 > $t/ca/serial
printf '[ca]\ndefault_ca=d\n[d]\ndatabase=%s/ca/index.txt\nnew_certs_dir=%s/ca\nserial=%s/ca/serial\ndefault_md=sha256\npolicy=p\n[p]\ncommonName=supplied\n' $t $t $t > $t/ca.cnf
openssl req -newkey rsa:2048 -nodes -keyout $t/e.key -out $t/e.csr -subj "/C=TR/serialNumber=11111111111/CN=SURESI DOLMUS" 2>/dev/null
openssl ca -batch -config $t/ca.cnf -cert $t/kok.pem -keyfile $t/kok.key -in $t/e.csr -startdate 20200101000000Z -enddate 20210101000000Z -notext -out $t/e.pem 2>/dev/null
openssl x509 -in $t/e.pem -outform DER -out $veri/suresi-dolmus.cer
openssl req -x509 -newkey rsa:2048 -nodes -keyout $t/y.key -out $t/y.pem -days 3650 -subj "/C=TR/serialNumber=22222222222/CN=YABANCI" 2>/dev/null
openssl x509 -in $t/y.pem -outform DER -out $veri/guvenilmeyen.cer

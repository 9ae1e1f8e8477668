#!/usr/bin/env bash
# Stand-in for a Kerberos key distribution centre, for the negotiated-logon tests and the example:
# a realm on loopback (MIT krb5kdc), a service principal whose key the stand-in database server
# accepts with, and a user principal with a password and a keytab, from which the client gets its
# ticket (kinit).
#
# Everything lives under one folder ($STANDIN_KRB5_DIR, default stubs/Kerberos/.realm, ignored by
# git): krb5.conf, kdc.conf, the database, the keytabs, the ticket cache, the KDC's log and pid.
# Idempotent: a running KDC of that folder is reused; otherwise the realm is made anew on a free
# loopback port. Installs the Debian packages it needs when they are missing (as root).
#
# Use:  eval "$(bash stubs/Kerberos/setup-realm.sh)"   (or: source stubs/Kerberos/setup-realm.sh)
# It prints (or, sourced, exports) the variables the tests read:
#   KRB5_CONFIG, KRB5_KTNAME (service keytab, for the acceptor), KRB5CCNAME (the user's tickets),
#   STANDIN_KRB5_REALM, STANDIN_KRB5_USER, STANDIN_KRB5_PASSWORD, STANDIN_KRB5_USER_KEYTAB,
#   STANDIN_KRB5_SERVICE, STANDIN_KRB5_DIR.
# `bash stubs/Kerberos/setup-realm.sh stop` stops the KDC of the folder.

_standin_krb5_main() {
    set -eu
    local here dir realm user password service host kdc_pid port
    here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
    dir="${STANDIN_KRB5_DIR:-$here/.realm}"
    realm="STANDIN.TEST"
    user="dbc"
    password="dbc-kerberos"
    # The client names the service by the host it connects to (127.0.0.1); GSS-API reads that
    # as a host-based service and adds this machine's name as the instance.
    host="$(hostname | tr '[:upper:]' '[:lower:]')"
    service="127.0.0.1/$host"

    if [ "${1:-}" = "stop" ]; then
        if [ -f "$dir/kdc.pid" ] && kill -0 "$(cat "$dir/kdc.pid")" 2>/dev/null; then
            kill "$(cat "$dir/kdc.pid")"
        fi
        rm -f "$dir/kdc.pid"
        return 0
    fi

    export PATH="$PATH:/usr/sbin"
    local tool
    for tool in krb5kdc kdb5_util kadmin.local kinit kdestroy; do
        if ! command -v "$tool" >/dev/null 2>&1; then
            echo "setup-realm: installing krb5-kdc, krb5-admin-server, krb5-user" >&2
            apt-get update -qq >&2
            DEBIAN_FRONTEND=noninteractive apt-get install -y -qq krb5-kdc krb5-admin-server krb5-user libgssapi-krb5-2 >/dev/null
            break
        fi
    done

    export KRB5_CONFIG="$dir/krb5.conf"
    export KRB5_KDC_PROFILE="$dir/kdc.conf"

    if [ -f "$dir/kdc.pid" ] && kill -0 "$(cat "$dir/kdc.pid")" 2>/dev/null && [ -f "$dir/service.keytab" ]; then
        echo "setup-realm: KDC of $dir already running" >&2
    else
        rm -rf "$dir"
        mkdir -p "$dir"
        port="$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1]); s.close()')"

        cat > "$dir/krb5.conf" <<EOF
[libdefaults]
    default_realm = $realm
    dns_lookup_kdc = false
    dns_lookup_realm = false
    dns_canonicalize_hostname = false
    qualify_shortname = ""
    rdns = false
    udp_preference_limit = 1
    ticket_lifetime = 24h
    renew_lifetime = 7d

[realms]
    $realm = {
        kdc = 127.0.0.1:$port
        primary_kdc = 127.0.0.1:$port
    }

[domain_realm]
    $host = $realm
    127.0.0.1 = $realm
    localhost = $realm
EOF

        cat > "$dir/kdc.conf" <<EOF
[kdcdefaults]
    kdc_listen = 127.0.0.1:$port
    kdc_tcp_listen = 127.0.0.1:$port

[realms]
    $realm = {
        database_name = $dir/principal
        key_stash_file = $dir/stash
        acl_file = $dir/kadm5.acl
        kdc_listen = 127.0.0.1:$port
        kdc_tcp_listen = 127.0.0.1:$port
        max_life = 24h
        max_renewable_life = 7d
        supported_enctypes = aes256-cts-hmac-sha1-96:normal aes128-cts-hmac-sha1-96:normal
        default_principal_flags = +preauth
    }

[logging]
    kdc = FILE:$dir/kdc.log
EOF
        : > "$dir/kadm5.acl"

        kdb5_util create -s -r "$realm" -P "standin-master-$$" >/dev/null
        kadmin.local -r "$realm" -q "addprinc -clearpolicy -randkey $service@$realm" >/dev/null
        kadmin.local -r "$realm" -q "ktadd -k $dir/service.keytab $service@$realm" >/dev/null
        kadmin.local -r "$realm" -q "addprinc -clearpolicy -pw $password $user@$realm" >/dev/null
        kadmin.local -r "$realm" -q "ktadd -norandkey -k $dir/user.keytab $user@$realm" >/dev/null

        krb5kdc -P "$dir/kdc.pid"
        local i
        for i in $(seq 1 50); do
            [ -s "$dir/kdc.pid" ] && break
            sleep 0.1
        done
        echo "setup-realm: realm $realm, KDC on 127.0.0.1:$port, folder $dir" >&2
    fi

    export KRB5_KTNAME="FILE:$dir/service.keytab"
    export KRB5CCNAME="FILE:$dir/ccache"
    # The user's ticket, from the user's keytab (the same key as the password).
    kinit -k -t "$dir/user.keytab" "$user@$realm" >&2

    export STANDIN_KRB5_DIR="$dir"
    export STANDIN_KRB5_REALM="$realm"
    export STANDIN_KRB5_USER="$user@$realm"
    export STANDIN_KRB5_PASSWORD="$password"
    export STANDIN_KRB5_USER_KEYTAB="$dir/user.keytab"
    export STANDIN_KRB5_SERVICE="$service@$realm"

    local name
    : > "$dir/env.sh"
    for name in KRB5_CONFIG KRB5_KTNAME KRB5CCNAME STANDIN_KRB5_DIR STANDIN_KRB5_REALM STANDIN_KRB5_USER \
                STANDIN_KRB5_PASSWORD STANDIN_KRB5_USER_KEYTAB STANDIN_KRB5_SERVICE; do
        printf 'export %s=%q\n' "$name" "${!name}" >> "$dir/env.sh"
    done
}

if [ "${BASH_SOURCE[0]}" != "$0" ]; then
    # Sourced: export into the caller's shell, without leaving our shell options behind.
    _standin_krb5_saved="$(set +o)"
    case $- in *e*) _standin_krb5_saved="$_standin_krb5_saved; set -e" ;; esac
    _standin_krb5_main "$@"
    eval "$_standin_krb5_saved"
    unset _standin_krb5_saved
else
    _standin_krb5_main "$@"
    [ "${1:-}" = "stop" ] || cat "$STANDIN_KRB5_DIR/env.sh"
fi

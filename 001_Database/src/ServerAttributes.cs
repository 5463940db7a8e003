/*
 * Server record fields indexed from 0 (serverid) to 8 (open_time).
 */
using Locale;

public enum ServerAttributes
{
    serverid = 0,
    version,
    name,
    status,
    label,
    ip,
    port,
    white_key,
    open_time,
}

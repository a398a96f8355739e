/*
 * What a transport read returned: data (with its length and end flag in KindedValue) or the end of
 * the connection.
 */
namespace PlcAccess;

internal enum ValueKind
{
    Success,
    Closed
}

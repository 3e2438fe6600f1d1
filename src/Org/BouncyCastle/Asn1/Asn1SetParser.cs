/*
 * Parser for an ASN.1 set whose ReadObject returns the next element as a convertible object.
 */
namespace Org.BouncyCastle.Asn1
{
    public interface Asn1SetParser
        : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }
}

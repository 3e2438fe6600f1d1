/*
 * Parser for an ASN.1 sequence whose ReadObject returns the next element as a convertible object.
 */
namespace Org.BouncyCastle.Asn1
{
    public interface Asn1SequenceParser
        : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }
}

/*
 * Parser for ASN.1 application-specific content, read through ReadObject and convertible to an
 * Asn1Object.
 */
namespace Org.BouncyCastle.Asn1
{
    public interface IAsn1ApplicationSpecificParser
        : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }
}

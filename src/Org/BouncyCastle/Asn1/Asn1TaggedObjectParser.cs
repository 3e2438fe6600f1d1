/*
 * Parser for an ASN.1 tagged object that exposes its tag number and returns a parser for the
 * content for a given tag and explicit flag.
 */
namespace Org.BouncyCastle.Asn1
{
    public interface Asn1TaggedObjectParser
        : IAsn1Convertible
    {
        int TagNo { get; }

        IAsn1Convertible GetObjectParser(
            int  tag,
            bool isExplicit);
    }
}

/*
 * Common base for ASN.1 types and parsers: anything that can produce an Asn1Object.
 */
namespace Org.BouncyCastle.Asn1
{
	public interface IAsn1Convertible
	{
		Asn1Object ToAsn1Object();
	}
}

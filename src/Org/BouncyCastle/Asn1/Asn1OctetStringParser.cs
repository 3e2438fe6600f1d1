/*
 * Parser for an ASN.1 octet string that exposes its content as a Stream and can convert to an
 * Asn1Object.
 */
using System.IO;

namespace Org.BouncyCastle.Asn1
{
	public interface Asn1OctetStringParser
		: IAsn1Convertible
	{
		Stream GetOctetStream();
	}
}

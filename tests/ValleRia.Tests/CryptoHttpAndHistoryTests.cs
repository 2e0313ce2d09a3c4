/*
 * Checks three small parts of the library on their own: the crypto provider against published
 * SHA-256 and HMAC-SHA-256 vectors, the two-way mapping between HTTP method values and their
 * strings, and the running counts kept by a status history. No test shares state with another.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using ValleRia.Network;
using ValleRia.Network.Connectivity;
using ValleRia.StlAbstraction.Crypto;
using Xunit;

namespace ValleRia.Tests
{
	public class CryptoHttpAndHistoryTests
	{
		[Fact]
		public void ProviderMatchesPublishedDigestAndHmacVectors()
		{
			// The factory method returns a factory, and that factory's own Create gives the
			// provider, hence the double call.
			ICryptoServiceProvider provider = CryptoServiceProviderFactoryMethod.Create().Create();

			// FIPS 180-2: SHA-256 of "abc".
			byte[] digest = provider.SHA256ComputeHash(new MemoryStream(Encoding.ASCII.GetBytes("abc")));
			// Convert.ToHexString gives uppercase hex, so the digest is lowercased before it is
			// compared with the lowercase vector.
			Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Convert.ToHexString(digest).ToLowerInvariant());

			// RFC 4231, test case 2: HMAC-SHA-256 with key "Jefe".
			byte[] hmac = provider.SHA256ComputeHash(Encoding.ASCII.GetBytes("what do ya want for nothing?"), Encoding.ASCII.GetBytes("Jefe"));
			Assert.Equal("5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843", Convert.ToHexString(hmac).ToLowerInvariant());
		}

		[Fact]
		public void HttpMethodsMapBothWaysAndUnknownHasNoString()
		{
			foreach (HTTPMethod method in new[] { HTTPMethod.GET, HTTPMethod.POST, HTTPMethod.PUT, HTTPMethod.DELETE })
				Assert.Equal(method, HTTPConsts.GetHTTPMethodByID(HTTPConsts.GetHTTPMethodID(method)));

			Assert.Equal("POST", HTTPConsts.GetHTTPMethodID(HTTPMethod.POST));
			// UNKNOWN has no wire string, so GetHTTPMethodID gives null for it. The reverse lookup
			// is case-sensitive, so lowercase "get" maps to UNKNOWN, and null input also maps to
			// UNKNOWN rather than throwing.
			Assert.Null(HTTPConsts.GetHTTPMethodID(HTTPMethod.UNKNOWN));
			Assert.Equal(HTTPMethod.UNKNOWN, HTTPConsts.GetHTTPMethodByID("get"));
			Assert.Equal(HTTPMethod.UNKNOWN, HTTPConsts.GetHTTPMethodByID(null));
		}

		[Fact]
		public void StatusHistoryCountsChangesAndTheShareOfTimeOnline()
		{
			StatusHistory history = new StatusHistory();
			// An empty history reports a share of 0.
			Assert.Equal(0f, history.TotalPercentOnline);

			history.AddEntry(true);
			Thread.Sleep(200);
			history.AddEntry(false);
			Thread.Sleep(200);

			Assert.Equal(2, history.TotalChanges);
			Assert.Equal(1, history.TotalTimesOnline);
			Assert.Equal(1, history.TotalTimesOffline);
			Assert.True(history.History[0].First);
			Assert.False(history.History[1].First);
			// The share is a fraction: about 200 ms online out of about 400 ms gives roughly 0.5,
			// and the wide range allows for sleep jitter.
			Assert.InRange(history.TotalPercentOnline, 0.3f, 0.7f);
		}
	}
}

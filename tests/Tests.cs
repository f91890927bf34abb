/*
 * Checks the digest output, then signs against a throwaway Mono certificate store and verifies
 * that the embedded text matches and the signer fits the store contents or the standard-input
 * answers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Text;
using Xunit;
using pkcs7;

public class DigestTests
{
    [Fact]
    public void DigestsUtf8BytesInLowercaseHex()
    {
        Assert.Equal("35b5ea45c5e41f78b46a937cc74d41dfea920890", Pkcs7.digestWithSha1("héllo"));
        Assert.Equal(1, Pkcs7.test());
    }
}

public class StoreTests
{
    static readonly string home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public StoreTests()
    {
        // Points the user store at a temporary directory and recreates it empty, so certificates
        // from an earlier test never reach the next.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        if (Directory.Exists(home))
        {
            Directory.Delete(home, true);
        }
        Directory.CreateDirectory(Path.Combine(home, ".mono/certs/My"));
    }

    static void Add(string name)
    {
        // Installs the certificate and its private key from the .pfx file, whose password is pw.
        foreach (string action in new string[] { "-add", "-importKey" })
        {
            ProcessStartInfo start = new ProcessStartInfo("certmgr", action + " -c -p pw My " + name + ".pfx");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            Process certmgr = Process.Start(start);
            // Reading all output before waiting keeps a full pipe from blocking the child.
            certmgr.StandardOutput.ReadToEnd();
            certmgr.WaitForExit();
        }
    }

    static string Signer(string text)
    {
        SignedCms signedCms = new SignedCms();
        signedCms.Decode(Convert.FromBase64String(Pkcs7.signWithPkcs7(text)));
        // true checks the signature only, without validating the certificate chain.
        signedCms.CheckSignature(true);
        Assert.Equal(Encoding.UTF8.GetBytes(text), signedCms.ContentInfo.Content);
        return signedCms.SignerInfos[0].Certificate.Subject;
    }

    [Fact]
    public void SignsWithTheOnlyCertificate()
    {
        Add("a");
        Assert.Equal("CN=pkcs7 test a", Signer("héllo"));
    }

    [Fact]
    public void SkipsTheExpiredCertificate()
    {
        Add("old");
        Add("b");
        Assert.Equal("CN=pkcs7 test b", Signer("text"));
    }

    [Fact]
    public void SignsWithTheChosenCertificate()
    {
        Add("a");
        Add("b");
        // Answers 1 and 2 pick different signers, and the empty third line picks none, so the last
        // call must throw.
        Console.SetIn(new StringReader("1\n2\n\n"));
        Assert.NotEqual(Signer("text"), Signer("text"));
        Assert.ThrowsAny<Exception>(() => Pkcs7.signWithPkcs7("text"));
    }

    [Fact]
    public void ThrowsWithoutCertificateOrText()
    {
        // The store is still empty here.
        Assert.ThrowsAny<Exception>(() => Pkcs7.signWithPkcs7("text"));
        Add("a");
        Assert.ThrowsAny<Exception>(() => Pkcs7.signWithPkcs7(""));
    }
}

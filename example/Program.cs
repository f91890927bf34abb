/*
 * Prints the test value, then the SHA-1 digest and PKCS#7 signature of args[0].
 */
using System;

class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine(pkcs7.Pkcs7.test());
        Console.WriteLine(pkcs7.Pkcs7.digestWithSha1(args[0]));
        Console.WriteLine(pkcs7.Pkcs7.signWithPkcs7(args[0]));
    }
}

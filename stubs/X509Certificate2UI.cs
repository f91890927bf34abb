// Stands in for the Windows certificate selection dialog, which Mono lacks: it lists the
// certificates on standard error and reads the number of the chosen one from standard input.
namespace System.Security.Cryptography.X509Certificates
{
    internal static class X509Certificate2UI
    {
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            Console.Error.WriteLine(title);
            Console.Error.WriteLine(message);
            for (int i = 0; i < certificates.Count; i++)
            {
                Console.Error.WriteLine((i + 1) + ": " + certificates[i].Subject + ", valid until " + certificates[i].NotAfter);
            }
            X509Certificate2Collection selected = new X509Certificate2Collection();
            int number;
            if (int.TryParse(Console.ReadLine(), out number) && number >= 1 && number <= certificates.Count)
            {
                selected.Add(certificates[number - 1]);
            }
            return selected;
        }
    }
}

namespace Agilent.Telvelor.Licensing.Example
{
    using System;
    using Agilent.Telvelor.Licensing;

    /// <summary>
    /// Asks the license engine, for each key given on the command line, whether the product may be shown.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            foreach (string productKey in args)
            {
                Console.WriteLine("{0}: {1}", productKey, LicenseUtil.OkToDisplay(productKey));
            }
        }
    }
}

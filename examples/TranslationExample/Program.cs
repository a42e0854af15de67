// Prints the label of each address book key given on the command line.
using System;
using Gartetix.GartetixX.Translation;

class Program
{
    static void Main(string[] args)
    {
        foreach (string key in args)
            Console.WriteLine(key + ": " + AddressbookPropertyNames.GetStringOrDefault("de", key));
    }
}

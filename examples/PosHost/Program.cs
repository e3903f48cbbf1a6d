/*
 * Runs one transaction by passing the first command-line argument to PerformTransaction and
 * printing the string it returns.
 */
using BenowIntegration;
using System;

namespace PosHost
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Console.WriteLine(new BenowIntegrationClass().PerformTransaction(args[0]));
        }
    }
}

/*
 * Returns exit code 1 unless exactly one argument is given, then passes the parsed date to both
 * CWorker calls so the years and the salary are worked out for the same day.
 */
using System;
using System.Globalization;
using UserClassLib;

namespace UserClassLibExample
{
    /// <summary>
    /// Prints a worker's full years and salary at the date given as yyyy-MM-dd, then the state of
    /// AllTypes.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: UserClassLibExample.exe yyyy-MM-dd");
                return 1;
            }
            // Only the exact pattern, such as 2020-03-09, is accepted; any other form throws
            // FormatException, which nothing here catches.
            DateTime date = DateTime.ParseExact(args[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);

            CWorker worker = new CWorker();
            worker.FirstName = "John";
            worker.LastName = "Smith";
            worker.JobStart = new DateTime(2015, 3, 10);
            worker.Salary.Initialize(5000, 8, 200, 50);

            Console.WriteLine(worker.FirstName + " " + worker.LastName + " started " + worker.JobStart.ToString("yyyy-MM-dd"));
            Console.WriteLine("Full years : " + worker.GetFullYearsByDate(date));
            // "F2" rounds to two decimals and formats with the current culture.
            Console.WriteLine("Salary     : " + worker.CalculateSalary(date).ToString("F2"));
            Console.WriteLine(new AllTypes().GetClassState());
            return 0;
        }
    }
}

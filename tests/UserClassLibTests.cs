/*
 * Pins CSalary's formula, CWorker's full-year count and salary, CTeam's starting contents and
 * AllTypes' state text to exact values.
 */
using System;
using System.Globalization;
using System.Threading;
using UserClassLib;
using Xunit;

namespace Tests
{
    public class UserClassLibTests
    {
        [Fact]
        public void SalaryIsCalculatedFromTheInitializedSettings()
        {
            CSalary salary = new CSalary();
            // An uninitialised CSalary still gives 2500 at zero years.
            Assert.Equal(2500.0, salary.Calculate(0), 6);

            salary.Initialize(4000, 8, 100, 50);
            // 3 years: (1 + 0.6) * 4000 = 6400, overtime 6400 * 1.5 * 8 / 202.
            double expected = 3200 + 6400 * 1.5 * 8 / 202 + 100 - 50;
            // 3200 + 76800 / 202 + 100 - 50, about 3630.20.
            Assert.Equal(expected, salary.Calculate(3), 6);
            // A base of 5000 for one call gives 1.6 * 5000 = 8000, half 4000; the next call shows
            // the stored 4000 is kept.
            Assert.Equal(4000 + 8000 * 1.5 * 8 / 202 + 100 - 50, salary.Calculate(3, 5000), 6);
            Assert.Equal(expected, salary.Calculate(3), 6);

            // Convert multiplies: 3 * 2.5 = 7.5.
            Assert.Equal(7.5f, salary.Convert(3f, 2.5f));
        }

        [Fact]
        public void FullYearsCountOnlyAnniversariesReached()
        {
            CWorker worker = new CWorker();
            worker.JobStart = new DateTime(1999, 3, 10);

            // A date before JobStart gives -1, not 0.
            Assert.Equal(-1, worker.GetFullYearsByDate(new DateTime(1998, 12, 31)));
            Assert.Equal(0, worker.GetFullYearsByDate(new DateTime(1999, 12, 31)));
            // The day before the fifth anniversary still counts 4 and 2004-03-10 counts 5, so a
            // year counts only once its month and day are reached.
            Assert.Equal(4, worker.GetFullYearsByDate(new DateTime(2004, 3, 9)));
            Assert.Equal(4, worker.GetFullYearsByDate(new DateTime(2004, 2, 28)));
            Assert.Equal(5, worker.GetFullYearsByDate(new DateTime(2004, 3, 10)));
        }

        [Fact]
        public void WorkerSalaryUsesFullYearsAtTheDate()
        {
            CWorker worker = new CWorker();
            worker.JobStart = new DateTime(1999, 3, 10);
            worker.Salary.Initialize(6000, 0, 0, 0);

            // 4 full years: (1 + 0.8) * 6000 / 2.
            Assert.Equal(5400.0, worker.CalculateSalary(new DateTime(2004, 3, 9)), 6);
        }

        [Fact]
        public void NewTeamHoldsOneProjectWithOneWorker()
        {
            CTeam team = new CTeam();

            // Assert.Single returns the lone element and fails on zero or several, so the cast is
            // made only for exactly one project.
            CProject project = (CProject)Assert.Single(team.Projects);
            Assert.IsType<CWorker>(Assert.Single(project.Workers));
        }

        [Fact]
        public void ClassStateListsEveryFieldFormat()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the decimal point in the expected text; the finally restores
            // the old culture even when the assertion fails, so later tests see no change.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Lines are joined with "\n" alone, and the "E" format gives a three-digit
                // exponent, E+021.
                Assert.Equal("Integer   : 123456789"
                    + "\nDouble (E): 1.200000E+021"
                    + "\nDouble (F): 1200000000000000000000.00"
                    + "\nDouble (G): 1.2E+21"
                    + "\nString    : This is a string"
                    + "\nChar      : A", new AllTypes().GetClassState());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

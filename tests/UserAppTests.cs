/*
 * Drives frmDemo directly without a message loop of its own: one test shows the form and pumps
 * messages, the other calls its salary methods.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using UserApp;
using Xunit;

namespace Tests
{
    public class UserAppTests
    {
        [Fact]
        public void ShownFormMovesItsProgressBarAndCloseButtonClosesIt()
        {
            using (frmDemo form = new frmDemo())
            {
                form.Show();
                ProgressBar bar = (ProgressBar)form.Controls["pgsBar"];
                Stopwatch watch = Stopwatch.StartNew();
                // Pumps messages every 10 ms for at most 10 seconds, so the assertion fails
                // instead of hanging if the bar never moves.
                while (bar.Value == 0 && watch.ElapsedMilliseconds < 10000)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.True(bar.Value > 0);

                ((Button)form.Controls["btnClose"]).PerformClick();
                // Lets the close be handled before IsDisposed is checked.
                Application.DoEvents();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void SalaryCallsOnTheFormUseTheInitializedSettings()
        {
            using (frmDemo form = new frmDemo())
            {
                form.SalaryInitialize(5000, 8, 0, 0);
                // With years 10 this is 7500 + 180000 / 202, about 8391.09.
                double expected = 7500 + 15000 * 1.5 * 8 / 202;
                Assert.Equal(expected, form.SalaryCalculate(10), 6);

                // Passing 6000 for one call must not replace the stored 5000, so the next call
                // gives the first result again.
                Assert.Equal(9000 + 18000 * 1.5 * 8 / 202, form.SalaryCalculate(10, 6000), 6);
                Assert.Equal(expected, form.SalaryCalculate(10), 6);

                Assert.Equal(150.0, form.SalaryConvert(100, 1.5), 6);
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
namespace UserApp
{

		public class CSalary
		{
			double Base;
			double Overtime;
			double Bonus;
			double Penny;
			public CSalary()
			{
				Base = 5000;
				Overtime = 0;
				Bonus = 0;
				Penny = 0;
			}
            /// <summary>
            /// This method calculates salary by overloaded parameters.
            /// </summary>
            /// <returns>The value of calculating.</returns>
			public double Calculate(int FullYearsInCompany)
			{
				double retSalary;
				double CurrentBase;
				double BonusPercent;
                double OvertimePay;
				// The cast keeps the division fractional: 3 years gives 1.6, not 1. With 10 years
				// and Base 5000, CurrentBase is 15000.
				BonusPercent = 1+ ((double)FullYearsInCompany / 5);
				CurrentBase = BonusPercent * Base;
                // With CurrentBase 15000 and Overtime 8, this is 15000 * 1.5 * 8 / 202, about
                // 891.09. It stays 0 until Initialize sets Overtime.
                OvertimePay = CurrentBase * 1.5 * Overtime / 25.25 / 8;
				// Only half of CurrentBase is paid. With the defaults and 0 years, the result is
				// 2500.
				retSalary = (CurrentBase/2) + OvertimePay + Bonus - Penny;
				return retSalary;
			}
			public double Calculate(int FullYearsInCompany, double newBase)
			{
				 double retSalary;
				 double CurrentBase;
				 double BonusPercent;
				 double OvertimePay;
				 BonusPercent = 1+ ((double)FullYearsInCompany / 5);
				 // Uses newBase for this call only; the stored Base is left unchanged.
				 CurrentBase = BonusPercent * newBase;
				 OvertimePay = CurrentBase * 1.5 * Overtime / 25.25 / 8;
				 retSalary = (CurrentBase/2) + OvertimePay + Bonus - Penny;
				 return retSalary;
			}
            /// <summary>
            /// In this method, the converter is defined.
            /// </summary>
			public float Convert(float Original, float Rate)
			{
				float retVal;
				retVal= Original * Rate;
				return retVal;
			}
            /// <summary>
            /// This method assigns the value of a parameter 
            /// to the corresponding local variable if 
            /// the parameter target value is different.
            /// </summary>
            public void Initialize(int ABase, int AOvertime, int ABonus, int APenny)
            {
                // After this method, every field equals its argument, whether or not the guard was
                // taken.
                if (ABase != Base){
                    Base = ABase;
                }

                if (AOvertime != Overtime){
                    Overtime = AOvertime;
                }

                if (ABonus != Bonus){
                    Bonus = ABonus;
                }

                if (APenny != Penny){
                    Penny = APenny;
                }

            }
		}

		/// <summary>
		/// Summary description for frmDemo.
		/// </summary>
		public class frmDemo : System.Windows.Forms.Form
		{
			private System.Windows.Forms.ProgressBar pgsBar;
			private System.Windows.Forms.Button btnClose;

			private System.Windows.Forms.Timer tmrProgressor;
			private System.ComponentModel.IContainer components;

			int direction;
			private CSalary salaryDemo;
            /// <summary>
            /// This method defines a Demo progressor.
            /// </summary>
			public frmDemo()
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				salaryDemo =new CSalary();
			}

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				// The timer is stopped before anything is disposed, so no further Tick reaches
				// pgsBar.
				tmrProgressor.Stop();

				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}

			#region Windows Form Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
                this.components = new System.ComponentModel.Container();
                this.btnClose = new System.Windows.Forms.Button();
                this.pgsBar = new System.Windows.Forms.ProgressBar();
                this.tmrProgressor = new System.Windows.Forms.Timer(this.components);
                this.SuspendLayout();
                // 
                // btnClose
                // 
                this.btnClose.Location = new System.Drawing.Point(215, 30);
                this.btnClose.Name = "btnClose";
                this.btnClose.TabIndex = 0;
                this.btnClose.Text = "Close";
                this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
                // 
                // pgsBar
                // 
                this.pgsBar.AccessibleDescription = "My progress bar";
                this.pgsBar.AccessibleName = "accProgressBar";
                this.pgsBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ProgressBar;
                this.pgsBar.Location = new System.Drawing.Point(5, 8);
                this.pgsBar.Name = "pgsBar";
                this.pgsBar.Size = new System.Drawing.Size(285, 16);
                this.pgsBar.Step = 1;
                this.pgsBar.TabIndex = 2;
                // 
                // tmrProgressor
                // 
                this.tmrProgressor.Enabled = true;
                this.tmrProgressor.Interval = 10;
                this.tmrProgressor.Tick += new System.EventHandler(this.timer1_Tick);
                // 
                // frmDemo
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                this.ClientSize = new System.Drawing.Size(292, 62);
                this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.pgsBar,
            this.btnClose});
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "frmDemo";
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this.Text = "TestComplete dotNet Demo";
                this.Load += new System.EventHandler(this.frmDemo_Load);
                this.ResumeLayout(false);

			}
			#endregion

			/// <summary>
			/// The main entry point for the application.
			/// </summary>
			[STAThread]
			static void Main() 
			{
				Application.Run(new frmDemo());
			}
            /// <summary>
            /// This method describes the actions that occur when 
            /// the user clicks the Close button. 
            /// This method calls the disable Timer's method and closes the form.
            /// </summary>
			private void btnClose_Click(object sender, System.EventArgs e)
			{
                tmrProgressor.Enabled=false;
				this.Close();
			}
            /// <summary>
            /// The tick event is raised when the timer's time interval elapses.
            /// </summary>
			private void timer1_Tick(object sender, System.EventArgs e)
			{
				// Before Load, direction is 0, so a tick only flips 0 to 0 and the bar stays
				// still. At either end, one tick only reverses direction, which keeps Value within
				// Minimum and Maximum.
				if(!(direction >0 ?pgsBar.Value>=pgsBar.Maximum:pgsBar.Value<=pgsBar.Minimum))
				{
					pgsBar.Value+=direction;
				}
				else
				{
					direction *=-1;
				}
			}
            /// <summary>
            /// This method defines actions that occur when form loaded.
            /// This method initialized direction value. 
            /// </summary>
			private void frmDemo_Load(object sender, System.EventArgs e)
			{
				direction=1;
			}

			public double SalaryCalculate(int WorkTimeBonus)
			{
				return salaryDemo.Calculate(WorkTimeBonus);
			}
			public double SalaryCalculate(int WorkTimeBonus, double SalaryBase)
			{
				return salaryDemo.Calculate(WorkTimeBonus, SalaryBase);
			}
			public double SalaryConvert(double Sum, double Rate)
			{
				// This is computed in double, unlike CSalary.Convert, which uses float.
				return Sum * Rate;
			}
            public void SalaryInitialize(int salBase, int salOvertime, int salBonus, int salPenny)
            {
                salaryDemo.Initialize(salBase, salOvertime, salBonus, salPenny);
            }
		}
}

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TestClass
{
	public class Form1 : Form
	{
		private Button btnClose;
		private Container components = null;

		// The constructor.
		public Form1()
		{
			InitializeComponent();
			
			// Fill an array with all of the classes we want
			// testing on and call the function to get them
			// registered as testing classes.
			
			System.Type[] myArray = new Type[]{typeof(TestClass.NumTestClass), typeof(TestClass.TestingClass)};
			// Registration happens in the constructor, so the tool can call these classes only
			// once this window has been created.
			TestComplete.UnitTesting.AddClasses(myArray);
		}

		// The form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, not from the finalizer;
			// components may stay null.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose = new Button();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(112, 72);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(80, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(btnClose_Click);
			// 
			// Form1
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(298, 119);
			this.Controls.AddRange(new Control[] { 
			this.btnClose});
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "C# Unit Testing Demo";
			this.ResumeLayout(false);
		}

		// The main entry point for the application.
		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}	
		
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Ends the message loop that Application.Run started, which closes the window and
			// returns from Main.
			Application.Exit();
		}
	}
}

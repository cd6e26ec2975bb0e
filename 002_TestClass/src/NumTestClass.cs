using System;
using System.Windows.Forms;

namespace TestClass
{
	public class NumTestClass
	{
		// This class will test our Unit Tester.

		private int ANumber;

		public NumTestClass()
		{
			// Perfom any needed initialization here.
			ANumber = 1;
		}
		
		public void SetNumber(int NewValue)
		{
			ANumber = NewValue;
		}

		public int GetNumber()
		{
			return ANumber;
		}
		
		public void Inc10()
		{
			ANumber = ANumber + 10;
		}

		public void Dec5()
		{
			ANumber = ANumber - 5;
		}

		public void Multiply(int Multiplier)
		{
			ANumber = ANumber * Multiplier;
		}

		public void ShowNum()
		{
			MessageBox.Show("ANumber is: " + ANumber.ToString(), "NumTestClass");
		}

		public void ThrowException()
		{
			// This function intentionally divides by zero. This will
			// cause a runtime exception to occur. This function allows
			// us to test our ability to detect runtime errors.
			ANumber = (5 / (int)System.Math.Sin(0));
		}
		
		/// <summary>
		/// Throwing an exception marks the test as failed. SetNumber(1) resets the value first,
		/// because a single instance may have been changed by earlier calls.
		/// </summary>
		public void Test_Inc_Dec()
		{
			SetNumber(1);
			Inc10();
			Dec5();
			// 1 + 10 - 5 = 6.
			if (GetNumber() != 6)
				throw new Exception("Failed to test the Inc and Dec functions.");
		}
		
		public void Test_Multiply()
		{
			// test multiply by 7
			SetNumber(1);
			Multiply(7);
			// Show The Results
			if (GetNumber() != 7) 
				throw new Exception("Failed to test the Multiply function (1 * 7).");
			
			// test multiply by 18
			SetNumber(3);  
			Multiply(18);
			if (GetNumber() != 54) 
				throw new Exception("Failed to test the Multiply function (3 * 18).");
		}
	}
}

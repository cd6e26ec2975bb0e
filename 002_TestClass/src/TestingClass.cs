/*
 * Holds one NumTestClass and runs checks on it: each Check_ method sets a start value, applies
 * operations, and throws an Exception on a wrong result, so returning normally means the check
 * passed.
 */
using System;

namespace TestClass
{
	public class TestingClass
	{
		// The attribute that holds the actual numTestClass.
		private NumTestClass TheNumTestClass;
		
		// The constructor.
		public TestingClass()  
		{
			TheNumTestClass = new NumTestClass();
		}

		public void Check_Inc_Dec()
		{
			TheNumTestClass.SetNumber(19);
			TheNumTestClass.Inc10();
			TheNumTestClass.Dec5();
			// 19 + 10 - 5 gives 24.
			if (TheNumTestClass.GetNumber() != 24)
				throw new Exception("Failed to test the Inc and Dec functions.");
		}

		public void Check_Multiply()
		{
			// test multiply by 79
			TheNumTestClass.SetNumber(24);
			TheNumTestClass.Multiply(79);
			// 24 * 79 gives 1896.
			if (TheNumTestClass.GetNumber() != 1896)
				throw new Exception("Failed to test the Multiply function (24 * 79).");

			// test multiply by 35
			TheNumTestClass.SetNumber(101);
			TheNumTestClass.Multiply(35);
			if (TheNumTestClass.GetNumber() != 3535)
				throw new Exception("Failed to test the Multiply function (101 * 35).");
		}
	}
}

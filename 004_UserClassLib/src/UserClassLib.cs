/*
 * Models payroll and team data: CSalary keeps base pay, overtime, bonus and a Penny amount and
 * turns a count of service years into a pay figure, and CWorker owns a CSalary and feeds it the
 * full years between JobStart and a given date. CProject and CTeam each start with a one-element
 * array holding a default CWorker or CProject. AllTypes fills fields of several primitive types
 * and formats some of them as text. Overtime, Bonus and Penny stay zero until Initialize sets
 * them.
 */
using System;

namespace UserClassLib
{
	public class CSalary
	{
		private double Base;
		private double Overtime;
		private double Bonus;
		private double Penny;

		public CSalary()
		{
			Base=5000;
			Overtime=0;
			Bonus=0;
			Penny=0;
		}


		// 연수를 특정값으로 채우는 버전.
		public double Calculate(int FullYearsInCompany)
		{
			// 연차를 붙인 기본급.
			double AdjustedBase=(1+(double)FullYearsInCompany/5)*Base;
			// 약간 이상한 계산이지만 사실인데 어쩌란거냐?
			double OvertimePay=AdjustedBase*1.5*Overtime/25.25/8;
		
			// 야근비와 보너스를 더하고 기본급에 공제.
			double Sum=AdjustedBase/2+OvertimePay+Bonus-Penny;
			// With 5 full years and the default Base of 5000, AdjustedBase is 10000, and with
			// Overtime, Bonus and Penny at zero the result is 5000.
			return Sum;
		}

		// 연수와 새로운 기본급을 지정하는 버전.
		public double Calculate(int FullYearsInCompany, double newBase)
		{
			// 연차를 붙인 기본급.
			double AdjustedBase=(1+(double)FullYearsInCompany/5)*newBase;
			// 약간 이상한 계산이지만 사실인데 어쩌란거냐?
			double OvertimePay=AdjustedBase*1.5*Overtime/25.25/8;
		
			// 야근비와 보너스를 더하고 기본급에 공제.
			double Sum=AdjustedBase/2+OvertimePay+Bonus-Penny;
			// newBase is used only for this call; the stored Base field is left unchanged.
			return Sum;
		}

		public float Convert(float Original, float Rate)
		{
			return Original * Rate;
		}

		/// <summary>
		/// The int arguments are widened to double, and each field ends up equal to its argument
		/// whether or not the comparison matches.
		/// </summary>
		public void Initialize(int ABase, int AOvertime, int ABonus, int APenny)
		{				// 현재값이 지정값과 다르면 바꿔 준다.
			if (ABase!=Base)
					Base=ABase;
			if (AOvertime!=Overtime)
					Overtime=AOvertime;
			if (ABonus!=Bonus)
					Bonus=ABonus;
			if (APenny!=Penny)
					Penny=APenny;
		}
	}


	public class CWorker
	{
		public string FirstName;
		public string LastName;
		public string NickName;
		public string Division;
		public string Position;
		public DateTime JobStart;
		public CSalary Salary;

		// 생성자. 정보 초기화. 클래스 전체 멤버를 초기화한다.
		public CWorker()
		{
			FirstName="";
			LastName="";
			NickName="";
			Division="";
			Position="";
			JobStart=new DateTime(1999, 1, 1);
			Salary=new CSalary();
		}

		// "지금날짜 - 입사일"을 근속연수 단위로 계산해서 정수로 출력한다.
		public int GetFullYearsByDate(DateTime curDate)
		{
			int Y0, M0, D0, Y1, M1, D1, plus;
			int Days;
			Days=-1;
			plus=0;
			Y0=JobStart.Year;
			M0=JobStart.Month;
			D0=JobStart.Day;
			Y1=curDate.Year;
			M1=curDate.Month;
			D1=curDate.Day;
			// A curDate in an earlier year gives -1, while an earlier date in the same year gives
			// 0; for JobStart 1999-03-10 and curDate 2004-03-09, Days is 5, the months match and
			// D0 exceeds D1, so the result is 4.
			if (Y1<Y0) { return Days; }
			Days=Y1-Y0;
			if (Days<1) { return 0; }
			if (M0>M1) {plus=-1;}
			if (M0==M1)
				if (D0>D1) { plus=-1; }
			return (Days+plus);
		}

		public double CalculateSalary(DateTime curDate)
		{
			// A result of -1 still flows into Calculate, giving an adjustment factor of 0.8.
			return Salary.Calculate(GetFullYearsByDate(curDate));
		}
	}

	public class CProject
	{
		public string ProjectName;
		public int LeaderID;
		public Array Workers;

		public CProject()
		{
			CWorker w1=new CWorker();
			// The array's element type is CWorker, so SetValue accepts only CWorker instances.
			Workers=Array.CreateInstance(w1.GetType(), 1);
			Workers.SetValue(w1, 0);
			w1=null;

			LeaderID=0;
			ProjectName="New project";
		}

		public void CreateExcelReport(int xlsSheet, int HeaderLine)
		{
		}
	}


	public class CTeam
	{
		public string TeamName;
		public Array Projects;
		public CWorker Leader;

		public CTeam()
		{
			TeamName="New team";

			CProject p1=new CProject();
			p1.ProjectName="New project";
			Projects=Array.CreateInstance(p1.GetType(), 1);
			Projects.SetValue(p1, 0);
			p1=null;

			Leader=new CWorker();
		}
	}

	public class AllTypes
	{
		public int fldInt;
		public double fldDouble;
		public string fldString;
		public string[] fldStringArr;
		public char fldChar;
		public char[] fldCharArr;
		public char[] fldCharArr_EnglishAlpha;

		public AllTypes()
		{
			int index;

			// Number
			fldInt=123456789;
			fldDouble=1.2E+21;

			// Chars and Strings
			fldString="This is a string";
			fldChar='A';
			string charsInstring="This is an array of chars";
			fldCharArr=charsInstring.ToCharArray();

			// "A" = 65; "Z" = 90
			fldCharArr_EnglishAlpha=new char[26];
			for(index=0;index<26;++index)
			{
				 fldCharArr_EnglishAlpha[index]=Convert.ToChar(65+index);
			}
		}

		// 클래스의 상태를 출력한다.
		public string GetClassState()
		{
			string Msg;
			Msg= "Integer   : "+fldInt.ToString();
			// The format strings "E", "F" and "G" give scientific, fixed-point with two decimals,
			// and general output respectively.
			Msg+="\nDouble (E): "+fldDouble.ToString("E");
			Msg+="\nDouble (F): "+fldDouble.ToString("F");
			Msg+="\nDouble (G): "+fldDouble.ToString("G");
			Msg+="\nString    : "+fldString;
			Msg+="\nChar      : "+fldChar.ToString();
			return Msg;
		}
	}
}

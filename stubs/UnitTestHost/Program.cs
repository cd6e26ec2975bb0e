// Stand-in for the testing tool's unit-test runner, which is not in this repository. It does only
// that runner's part for 002_TestClass: it creates Form1 (which registers the test classes), takes
// the classes from UnitTesting, and calls the test methods named on the command line.
using System;
using System.Collections;
using System.Reflection;

namespace UnitTestHost
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ArrayList types = new ArrayList();
            // The form is created but not shown; its constructor registers the classes.
            using (new TestClass.Form1())
            {
                TestComplete.UnitTesting.ReadClsToUnitTesting(types);
            }

            foreach (Type type in types)
            {
                object instance = Activator.CreateInstance(type);
                foreach (string name in args)
                {
                    MethodInfo method = type.GetMethod(name,
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                    if (method == null)
                        continue;
                    try
                    {
                        method.Invoke(instance, null);
                        Console.WriteLine(type.Name + "." + name + " passed");
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.WriteLine(type.Name + "." + name + " failed: "
                            + e.InnerException.GetType().FullName + ": " + e.InnerException.Message);
                    }
                }
            }
        }
    }
}

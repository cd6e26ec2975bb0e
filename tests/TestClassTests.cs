/*
 * Checks that creating Form1 registers NumTestClass and TestingClass with UnitTesting in that
 * order, that each registered check method runs without throwing, and that ThrowException raises
 * DivideByZeroException.
 */
using System;
using System.Collections;
using System.Reflection;
using TestClass;
using TestComplete;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Putting this class in the same named collection as UnitTestingTests keeps them from running
    /// at once against UnitTesting's shared list.
    /// </summary>
    [Collection("UnitTesting")]
    public class TestClassTests
    {
        [Fact]
        public void CreatingTheFormRegistersBothTestClasses()
        {
            // Reads into a throwaway list first to drain classes left by other tests, since a read
            // hands classes over only once.
            UnitTesting.ReadClsToUnitTesting(new ArrayList());
            using (new Form1())
            {
            }

            ArrayList types = new ArrayList();
            UnitTesting.ReadClsToUnitTesting(types);
            Assert.Equal(new object[] { typeof(NumTestClass), typeof(TestingClass) }, types.ToArray());
        }

        [Theory]
        [InlineData(typeof(NumTestClass), "Test_Inc_Dec")]
        [InlineData(typeof(NumTestClass), "Test_Multiply")]
        [InlineData(typeof(TestingClass), "Check_Inc_Dec")]
        [InlineData(typeof(TestingClass), "Check_Multiply")]
        public void RegisteredTestMethodsPass(Type type, string name)
        {
            object instance = Activator.CreateInstance(type);
            // Invoke wraps any exception the method throws in TargetInvocationException, so a
            // failing check fails this case.
            type.GetMethod(name).Invoke(instance, null);
        }

        [Fact]
        public void ThrowExceptionFailsWithDivideByZero()
        {
            MethodInfo method = typeof(NumTestClass).GetMethod("ThrowException");
            TargetInvocationException e = Assert.Throws<TargetInvocationException>(
                () => method.Invoke(new NumTestClass(), null));
            Assert.IsType<DivideByZeroException>(e.InnerException);
        }
    }
}

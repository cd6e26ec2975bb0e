/*
 * Checks that UnitTesting keeps added types in order, accepts any Type, and empties its list when
 * read.
 */
using System;
using System.Collections;
using TestComplete;
using Xunit;

namespace Tests
{
    [Collection("UnitTesting")]
    public class UnitTestingTests
    {
        [Fact]
        public void AddedClassesAreHandedOverOnce()
        {
            // Drains whatever other tests left behind so only the two types added next are
            // expected.
            UnitTesting.ReadClsToUnitTesting(new ArrayList());
            UnitTesting.AddClasses(new Type[] { typeof(string), typeof(int) });

            ArrayList types = new ArrayList();
            UnitTesting.ReadClsToUnitTesting(types);
            Assert.Equal(new object[] { typeof(string), typeof(int) }, types.ToArray());

            ArrayList again = new ArrayList();
            UnitTesting.ReadClsToUnitTesting(again);
            Assert.Empty(again);
        }
    }
}

/*
 * Checks the level calculator on its own: the result of each operator sign, the infinity and
 * zero-division edge cases, number parsing and the near-zero test. Each test takes its Calculator
 * from level 1 opened in a fresh Play.
 */
using System;
using UnityEngine;
using Xunit;

// The engine's state is static, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CalculatorTests
{
	static Calculator NewCalculator()
	{
		new Play().OpenLevel(1);
		return Play.Calc;
	}

	/// <summary>
	/// Each row gives two operands, a sign and the expected result. For example, 7 % 3 leaves 1, ½
	/// of 2 and 6 is their midpoint 4, ∆ of 3 and 7 is their distance 4, √ of 8 with 3 is the cube
	/// root 2, and an unknown sign gives -9999.
	/// </summary>
	[Theory]
	[InlineData(7f, 3f, "-", 4f)]
	[InlineData(7f, 3f, "+", 10f)]
	[InlineData(7f, 3f, "×", 21f)]
	[InlineData(6f, 3f, "÷", 2f)]
	[InlineData(7f, 3f, "%", 1f)]
	[InlineData(2f, 6f, "½", 4f)]
	[InlineData(3f, 7f, "∆", 4f)]
	[InlineData(8f, 3f, "√", 2f)]
	[InlineData(2f, 3f, "^", 8f)]
	[InlineData(7f, 3f, "?", -9999f)]
	public void EachOperatorGivesItsResult(float first, float second, string sign, float expected)
	{
		Assert.Equal(expected, NewCalculator().CalculateResult(first, second, sign), 4);
	}

	[Fact]
	public void ZeroDividedByZeroIsInfinityAndInfinityTimesZeroIsZero()
	{
		Calculator calc = NewCalculator();
		// Zero over zero is expected to give positive infinity, not NaN, and infinity times zero
		// is expected to give 0 in either operand order.
		Assert.Equal(float.PositiveInfinity, calc.CalculateResult(0, 0, "÷"));
		Assert.Equal(0f, calc.CalculateResult(float.NegativeInfinity, 0, "×"));
		Assert.Equal(0f, calc.CalculateResult(0, float.PositiveInfinity, "×"));
	}

	[Fact]
	public void ParsesPlainNumbersFractionsAndRejectsText()
	{
		Calculator calc = NewCalculator();
		Assert.Equal(-2f, calc.ParseNumber("-2"));
		// The long dash splits a fraction, so 3 over 4 gives 0.75. Text that is not a number gives
		// -9999, the same value an unknown sign gives.
		Assert.Equal(0.75f, calc.ParseNumber("3—4"));
		Assert.Equal(-9999f, calc.ParseNumber("planet"));
	}

	[Fact]
	public void ZeroIsReachedOnlyNearZero()
	{
		Calculator calc = NewCalculator();
		Assert.True(calc.isZeroReached(1e-7f));
		Assert.True(calc.isZeroReached(-0.000009f));
		Assert.False(calc.isZeroReached(0.0001f));
		Assert.False(calc.isZeroReached(float.NaN));
	}
}

using Selmerel.Core;
using Selmerel.Functions;

namespace Selmerel.Functions;

/// <summary> Built-in functions that can be used in a mapping expression and expose some financial functionality. </summary>
[RuleFunctionClass]
public static class FinancialFunctions
{
    /// <summary>
    ///     Returns the future value of an annuity based on periodic,
    ///     fixed payments and a fixed interest rate.
    /// </summary>
    [Function(@"Returns the future value of an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double FV(double? Rate, double? NPer, double? Pmt, double? PV)
    {
        // Every wrapper here maps a null argument to 0 before calling Financial. A null rate
        // therefore reaches the zero-rate checks and throws, or divides by zero.
        return Financial.FV(
            Rate ?? default,
            NPer ?? default,
            Pmt ?? default,
            PV ?? default);
    }

    /// <summary>
    ///     Returns the interest payment for a given period of an annuity based on periodic,
    ///     fixed payments and a fixed interest rate.
    /// </summary>
    [Function(@"Returns the interest payment for a given period of an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double IPmt(double? rate, double? periods, double? numPeriods, double? PV)
    {
        // A null period becomes 0, which fails the 1-based range check and throws
        // ArgumentException.
        return Financial.IPmt(
            rate ?? default,
            periods ?? default,
            numPeriods ?? default,
            PV ?? default);
    }

    /// <summary>
    /// Same name as the four-argument form, so the expression engine chooses between them by
    /// argument count.
    /// </summary>
    [Function(@"Returns the interest payment for a given period of an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double IPmt(double? rate, double? periods, double? numPeriods, double? PV, double? FV)
    {
        // A null FV is treated as a future value of 0.
        return Financial.IPmt(
            rate ?? default,
            periods ?? default,
            numPeriods ?? default,
            PV ?? default,
            FV ?? default);
    }

    /// <summary>
    ///     Returns the principal payment for a given period of an annuity based on periodic,
    ///     fixed payments and a fixed interest rate.
    /// </summary>
    [Function(@"Returns the principal payment for a given period of an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double PPmt(double? rate, double? periods, double? numPeriods, double? PV)
    {
        // Nulls become 0. A null or zero rate makes the inner Pmt and IPmt throw.
        return Financial.PPmt(
            rate ?? default,
            periods ?? default,
            numPeriods ?? default,
            PV ?? default);
    }

    /// <summary>
    /// Five-argument form. The future value is included in both the payment and the interest
    /// calculation.
    /// </summary>
    [Function(@"Returns the principal payment for a given period of an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double PPmt(double? rate, double? periods, double? numPeriods, double? PV, double? FV)
    {
        // Nulls become 0. A null or zero rate throws from the inner calls.
        return Financial.PPmt(
            rate ?? default,
            periods ?? default,
            numPeriods ?? default,
            PV ?? default,
            FV ?? default);
    }

    /// <summary>
    ///     Returns the payment for an annuity based on periodic, fixed payments and a fixed interest rate.
    /// </summary>
    [Function(@"Returns the payment for an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double Pmt(
            double? rate,
            double? periods,
            double? numPeriods,
            double? PV)
    {
        // Only rate, numPeriods and PV are passed on to Financial.Pmt.
        return Financial.Pmt(
            rate ?? default,
            numPeriods ?? default,
            PV ?? default);
    }

    /// <summary>
    /// Overload with a future value. A null FV is treated as 0.
    /// </summary>
    [Function(@"Returns the payment for an annuity based on periodic, fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double Pmt(double? rate, double? periods, double? numPeriods, double? PV, double? FV)
    {
        // Only rate, numPeriods, PV and FV are passed on.
        return Financial.Pmt(
            rate ?? default,
            numPeriods ?? default,
            PV ?? default,
            FV ?? default);
    }

    /// <summary>
    ///     Returns the number of periods for an annuity based on periodic 
    ///     fixed payments and a fixed interest rate.
    /// </summary>
    [Function(@" Returns the number of periods for an annuity based on periodic fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double NumPeriods(double? rate, double? Pmt, double? PV)
    {
        // A null or zero Pmt throws. A null rate becomes 0 and passes the check.
        return Financial.NPer(
            rate ?? default,
            Pmt ?? default,
            PV ?? default);
    }

    /// <summary>
    /// Overload with a future value. The same null handling applies.
    /// </summary>
    [Function(@" Returns the number of periods for an annuity based on periodic fixed payments and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double NumPeriods(double? rate, double? Pmt, double? PV, double? FV)
    {
        // Nulls become 0 before the call.
        return Financial.NPer(
            rate ?? default,
            Pmt ?? default,
            PV ?? default,
            FV ?? default);
    }

    /// <summary>Returns the the interest rate per period for an annuity.</summary>
    [Function(@"Returns the the interest rate per period for an annuity.")]
    [Selmerel.Core.Category("Financial")]
    public static double Rate(double? numPeriods, double? Pmt, double? PV)
    {
        // FV and type are both 0 here, so payments are treated as made at the end of each period.
        return Financial.Rate(
            numPeriods ?? default,
            Pmt ?? default,
            PV ?? default,
            default,
            default);
    }

    /// <summary>
    /// Overload with a future value. Payments are still treated as made at the end of each period.
    /// </summary>
    [Function(@"Returns the the interest rate per period for an annuity.")]
    [Selmerel.Core.Category("Financial")]
    public static double Rate(double? numPeriods, double? Pmt, double? PV, double? FV)
    {
        // A type of 0 means payments at the end of each period.
        return Financial.Rate(
            numPeriods ?? default,
            Pmt ?? default,
            PV ?? default,
            FV ?? default,
            default);
    }

    /// <summary>
    ///     Returns the present value of an annuity based on periodic, fixed payments to be paid in the future 
    ///     and a fixed interest rate.
    /// </summary>
    [Function(@"Returns the present value of an annuity based on periodic, fixed payments to be paid in the future and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double PV(double? Rate, double? NPer, double? Pmt)
    {
        // Maps NPer to freq and Pmt to the rate percentage in Financial.PV, and passes 0 for the
        // periods count. With 0 periods, the divisor is 1.
        return Financial.PV(
            Rate ?? default,
            NPer ?? default,
            Pmt ?? default,
            default);
    }

    /// <summary>
    ///     Returns the present value of an annuity based on periodic, fixed payments to be paid in the future 
    ///     and a fixed interest rate.
    /// </summary>
    [Function(@"Returns the present value of an annuity based on periodic, fixed payments to be paid in the future and a fixed interest rate.")]
    [Selmerel.Core.Category("Financial")]
    public static double PV(double? Rate, double? NPer, double? Pmt, double? FV)
    {
        // Same argument mapping as the three-argument overload, with FV used as the periods count.
        return Financial.PV(
            Rate ?? default,
            NPer ?? default,
            Pmt ?? default,
            FV ?? default);
    }

    /// <summary>
    ///     Returns the straight-line depreciation of an asset for a single period.
    /// </summary>
    [Function(@"Returns the straight-line depreciation of an asset for a single period.")]
    [Selmerel.Core.Category("Financial")]
    public static double SLN(double? Cost, double? Salvage, double? Life)
    {
        // A null Life becomes 0 and throws.
        return Financial.SLN(
        Cost ?? default,
        Salvage ?? default,
        Life ?? default);
    }

    /// <summary>
    /// Returns the sum-of-years digits depreciation of an asset for a specified period.
    /// </summary>
    [Function(@"Returns the sum-of-years digits depreciation of an asset for a specified period.")]
    [Selmerel.Core.Category("Financial")]
    public static double SYD(double? Cost, double? Salvage, double? Life, double? Period)
    {
        // A null Life or Period becomes 0, fails the minimum-of-1 check and throws.
        return Financial.SYD(
            Cost ?? default,
            Salvage ?? default,
            Life ?? default,
            Period ?? default);
    }

    /// <summary>
    ///     Returns the depreciation of an asset for a specific time period using 
    ///     the double-declining balance method or some other method you specify.
    /// </summary>
    [Function(@"Returns the depreciation of an asset for a specific time period using the double-declining balance method or some other method you specify.")]
    [Selmerel.Core.Category("Financial")]
    public static double DDB(double? Cost, double? Salvage, double? Life, double? Period)
    {
        // A null Life or Period becomes 0 and throws. If Cost equals Salvage, the result is NaN.
        return Financial.DDB(
            Cost ?? default,
            Salvage ?? default,
            Life ?? default,
            Period ?? default);
    }
}

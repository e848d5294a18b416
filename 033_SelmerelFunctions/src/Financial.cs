/*
 * Computes time-value-of-money and depreciation figures from plain doubles: future value, level
 * payment, the interest and principal parts of one payment, period count, rate, present value and
 * three depreciation schedules. Pmt feeds IPmt, and both feed PPmt, which subtracts the interest
 * part from the whole payment. IPmt reuses FV to find the balance just before the requested
 * period. Rate is found by a secant iteration instead of a closed form. The methods share no
 * state, and many reject out-of-range input with ArgumentException before computing.
 */
namespace Selmerel.Functions;

internal static class Financial
{
    // =======================
    // FV - Future Value
    // =======================
    public static double FV (
        double rate, 
        double numberOfPayments, 
        double payment, 
        double amount
        )
    {
        // (1 + rate)^n is the growth of one unit over numberOfPayments periods; rate 0.1 and n 2
        // give 1.21.
        var accumulate = Math.Pow(rate + 1, numberOfPayments);
        // Sign convention: money paid out is negative. For example, rate 0.1, n 2, payment -100
        // and amount 0 give 0 - (-100 / 0.1) * 0.21 = 210. A rate of 0 has no growth, so the
        // payments are simply summed.
        if (rate == 0)
        {
            // Example: amount 1000, payment -100 and n 3 give -(1000 - 300) = -700.
            return -(amount + payment * numberOfPayments);
        }
        // The first term grows the starting amount, and the second compounds the periodic payments
        // through the annuity factor (accumulate - 1) / rate.
        return -amount * accumulate - payment / rate * (accumulate - 1);
    }

    // =======================
    // IPmt - Interest Payment
    // =======================
    public static double IPmt(
        double rate,
        double paymentPeriod,
        double numberOfPayments,
        double amount)
    {
        // Periods are 1-based, and a fractional period inside the range passes this check.
        if (paymentPeriod < 1 || paymentPeriod > numberOfPayments)
        {
            throw new ArgumentException(
                @"paymentPeriod must be between 1 and numberOfPayments");
        }

        if (rate == 0)
        {
            throw new ArgumentException(
                @"This implementation doesn't handle zero interest rate");
        }

        // The level payment for the whole term, from the three-argument Pmt.
        var pmt = Pmt(rate, numberOfPayments, amount);
        // FV over paymentPeriod - 1 periods gives the balance at the start of the requested
        // period, and one period of interest on it is the result; for period 1 FV returns -amount,
        // so the result is -amount * rate.
        return FV(rate, paymentPeriod - 1, pmt, amount) * rate;
    }

    public static double PV(
       double fv,
       double freq,
       double rate,
       double periods)
    {
        // Discounts fv over periods at a per-period rate of rate / 100 / freq, so rate is a
        // percentage split over freq; fv 110, freq 1, rate 10 and periods 1 give 110 / 1.1 = 100.
        return fv / Math.Pow(1 + rate / 100 / freq, periods);
    }

    // ============================
    // Pmt
    // ============================
    public static double Pmt(
            double rate,
            double numberOfPayments,
            double amount)
    {
        if (rate == 0)
        {
            throw new ArgumentException(
                @"This implementation doesn't handle zero number of payments");
        }

        var accumulate = Math.Pow(rate + 1, numberOfPayments);
        // With g = (1 + rate)^n the payment is amount * rate * g / (g - 1), negated so that a
        // positive amount gives a negative payment; amount 1000, rate 0.1 and n 2 give -1000 *
        // 1.21 / 0.21 * 0.1 ≈ -576.19.
        return -amount * accumulate / (accumulate - 1) * rate;
    }

    public static double Pmt(double r, double nper, double pv, double fv)
    {
        if (r == 0)
        {
            throw new ArgumentException(
                @"This implementation doesn't handle zero number of payments");
        }

        // The payment must cover pv grown over nper periods plus the target fv, spread by r / (g -
        // 1); with fv 0 this equals the three-argument Pmt.
        return r / (Math.Pow(1 + r, nper) - 1) * -(pv * Math.Pow(1 + r, nper) + fv);
    }

    // ============================
    // IPmt - Interest Payment
    // ============================
    public static double IPmt(double r, double per, double nper, double pv, double fv)
    {
        if (per < 1 || per > nper)
        {
            throw new ArgumentException(
                @"paymentPeriod must be between 1 and numberOfPayments");
        }

        if (r == 0)
        {
            throw new ArgumentException(
                @"This implementation doesn't handle zero interest rate");
        }

        var payment = Pmt(r, nper, pv, fv);
        // fv only changes the payment; FV still starts from pv, as in the four-argument IPmt.
        return FV(r, per - 1, payment, pv) * r;
    }

    // ============================
    // PPmt - Principle Payment
    // ============================
    public static double PPmt(double r, double per, double nper, double pv, double fv)
    {
        // The principal part of period per is the full payment less its interest part; the range
        // and zero-rate checks come from Pmt and IPmt.
        return (Pmt(r, nper, pv, fv) - IPmt(r, per, nper, pv, fv));
    }

    public static double PPmt(double r, double per, double nper, double pv)
    {
        return Pmt(r, nper, pv) - IPmt(r, per, nper, pv);
    }

    // ===============
    // NPer
    // ===============
    public static double NPer(
        double rate, 
        double Pmt, 
        double PV)
    {
        if(Pmt == 0)
        {
            throw new ArgumentException(
                @"Payment cannot be equal to 0");
        }

        if(rate < 0)
        {
            throw new ArgumentException(
                @"This implementation doesn't handle zero interest rate");
        }

        // Example with payment and PV of the same sign: rate 0.1, Pmt 576.19 and PV 1000 give 1 /
        // (1 - 0.17355) = 1.21, and log 1.21 / log 1.1 = 2 periods.
        return Math.Log10(Math.Pow(1 - PV * rate / Pmt, -1)) / Math.Log10(1 + rate);
    }

    public static double NPer(
        double rate,
        double Pmt,
        double PV,
        double FV)
    {
        if (Pmt == 0)
        {
            throw new ArgumentException(
                @"Payment cannot be equal to zero");
        }

        if (rate < 0)
        {
            throw new ArgumentException(
                @"This implementation doesn't handle zero interest rate");
        }

        // This variant adds FV to the log argument, alongside PV.
        return Math.Log10((Pmt + FV * rate) / (Pmt - PV * rate)) / Math.Log10(1 + rate);
    }

    // ===================
    // SLN (Depreciation)
    // ===================
    public static double SLN(double Cost, double Salvage, double Life)
    {
        // Life is the divisor below.
        if(Life == 0)
        {
            throw new ArgumentException(
                @"Life cannot be zero");
        }

        if(Salvage < 0)
        {
            throw new ArgumentException(
                @"Salvage cannot be less than zero");
        }

        // The same charge applies to every period; cost 1000, salvage 100 and life 5 give 180.
        return (Cost - Salvage) / Life;
    }

    // ==============================================
    // DDB (Depreciation - Double Declining Balance)
    // ==============================================
    public static double DDB(double Cost, double Salvage, double Life, double Period)
    {
        if (Salvage < 0)
        {
            throw new ArgumentException(
                @"Salvage cannot be less than zero");
        }

        // Together with the Period check below, this makes the loop run at least once, so D is
        // always set by it.
        if (Life < 1)
        {
            throw new ArgumentException(
                @"Life cannot be less than or equal to zero");
        }

        if (Period > Life)
        {
            throw new ArgumentException(
                @"Period cannot be greater than Life");
        }

        if (Period < 1)
        {
            throw new ArgumentException(
                @"Period cannot be less than or equal to zero");
        }

        var diff = Cost - Salvage;

        // diff cancels out, leaving 2 / Life, the double-declining factor; life 5 gives 0.4.
        var lm1 = diff / Life / diff * 2;  // Last Multiplier 1
        var ca = 0.0;   // Cummulative Amount
        var D = 0.0; // depreciation

        // Each period depreciates the factor times the remaining book value. For example, cost
        // 1000 and life 5 give 400 for period 1 and 0.4 * 600 = 240 for period 2. Depreciation
        // stops once the book value reaches salvage.
        for (var x = 1; x <= Life && x <= Period; x++)
        {
            // Min caps the charge at what is still above salvage, and Max keeps it at zero
            // afterwards.
            D = Math.Max(0, Math.Min(lm1 * (Cost - ca), Cost - Salvage - ca));
            ca += D;
        }
        // Only the charge of the last period run is returned, and earlier periods only build up
        // ca; a Period of 2.5 runs x = 1 and 2 and returns the period-2 charge.
        return D;
    }

    // ===================
    // Rate
    // ===================
    public static double Rate(
        double npr,
        double pmt,
        double pv,
        double fv,
        int type)
    {
        // The search always starts from 10% per period.
        double guess = 0.1;

        double f1;
        double r, x = 0;
        double q;
        double x0 = guess;
        double x1 = 0;
        double y = 0;

        // Near a zero guess the term (x - 1) / guess is replaced by its first-order form, which
        // avoids dividing by a tiny guess.
        if (Math.Abs(guess) < 0.00000001)
        {
            y = pv * (1.0 + npr * guess) + pmt * (1.0 + guess * type) * npr + fv;
        }
        else
        {
            x = Math.Exp(npr * Math.Log(1.0 + guess));
            y = pv * x + pmt * (1 / guess + type) * (x - 1.0) + fv;
        }
        // f1 is the residual at rate 0, paired with x1 = 0, and q is the residual at the starting
        // guess; the two points seed the secant method.
        f1 = pv + pmt * npr + fv;
        q = pv * x + pmt * (1.0 / guess + type) * (x - 1.0) + fv;

        int iteracionesEmitidas = 0;
        int limiteDeIteraciones = 128;
        // Stops when two successive residuals differ by at most 1e-8 or after 128 steps; reaching
        // the limit returns the last guess with no error.
        while (Math.Abs(f1 - q) > 0.00000001 && iteracionesEmitidas < limiteDeIteraciones)
        {
            // Secant step: the line through (x1, f1) and (x0, q) crosses zero at the new guess.
            guess = (q * x1 - f1 * x0) / (q - f1);
            x1 = x0;
            x0 = guess;
            if (Math.Abs(guess) < 0.00000001)
            {
                y = pv * (1.0 + npr * guess) + pmt * (1.0 + guess * type) * npr + fv;
            }
            else
            {

                r = Math.Exp(npr * Math.Log(1.0 + guess));
                y = pv * r + pmt * (1 / guess + type) * (r - 1.0) + fv;
            }

            // Shifts the residuals so that f1 and q again belong to x1 and x0.
            f1 = q;
            q = y;
            iteracionesEmitidas++;
        }
        return guess;

    }

    // ===============
    // SYD
    // ===============
    public static double SYD(double Cost, double Salvage, double Life, double Period)
    {
        if (Salvage < 0)
        {
            throw new ArgumentException(
                @"Salvage cannot be less than zero");
        }

        if (Life < 1)
        {
            throw new ArgumentException(
                @"Life cannot be less than or equal to zero");
        }

        if (Period > Life)
        {
            throw new ArgumentException(
                @"Period cannot be greater than Life");
        }

        if (Period < 1)
        {
            throw new ArgumentException(
                @"Period cannot be less than or equal to zero");
        }

        var sumOfYears = 0.0;

        // Sums 1 + 2 + … + Life; for a fractional Life the loop stops at its integer part, so 4.5
        // sums to 10.
        for (var i = 1; i <= Life; i++)
        {
            sumOfYears += i;
        }

        // For example, cost 1100, salvage 100, life 4 and period 1 give 4/10 * 1000 = 400.
        return ((Life - Period + 1) / sumOfYears) * (Cost - Salvage);
    }
}

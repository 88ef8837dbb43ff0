/*
 * Represents a signed whole number of any size as its decimal text and does arithmetic on that
 * text digit by digit, as done by hand. The operators turn operands into strings, call the static
 * string routines and wrap the answer in a new instance. Add and Subtract handle signs by trimming
 * '-' and calling each other; Multiply trims the signs, builds on Add and signs the product, Pow
 * builds on Multiply, and division on comparison, + and -. Comparison and equality read the text
 * directly, so they rely on it being canonical.
 */
using System;

namespace RENVEVIK
{
    /// <summary>
    /// IntXS is an infinitely large Integer 
    /// (Extra Size Integer). The functions
    /// available for this Integer are: add,
    /// subtract, multiply, divide, equal,
    /// not equal, lessThan, greaterThan,
    /// toString, compareTo.
    /// </summary>
    public class IntXS : IComparable
    {
        /// <summary>
        /// Holds an optional leading '-' followed by decimal digits; comparison, equality, hashing
        /// and Length read this text as it stands, so leading zeros or "-0" make equal numbers
        /// compare as different.
        /// </summary>
        internal string value = "0";

        /// <summary>
        /// Initializes a new instance of the <see cref="IntXS" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public IntXS(string value = "0")
        {
            // The text is stored without any check that it holds digits.
            this.value = value;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.Int32"/> to <see cref="IntXS"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator IntXS(int value)
        {
            // ToString gives the digits with a leading sign for negatives and no leading zeros.
            return new IntXS(value.ToString());
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.Int64"/> to <see cref="IntXS"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator IntXS(long value)
        {
            return new IntXS(value.ToString());
        }

        /// <summary>
        /// Implements the operator &lt;.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator <(IntXS first, IntXS second)
        {
            return first.CompareTo(second) < 0;
        }

        /// <summary>
        /// Implements the operator &gt;.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator >(IntXS first, IntXS second)
        {
            return first.CompareTo(second) > 0;
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(IntXS first, IntXS second)
        {
            // Equality is exact text equality, so it matches numeric equality only for canonical
            // text; null equals only null.
            return Equals(first, second);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(IntXS first, IntXS second)
        {
            return !Equals(first, second);
        }

        /// <summary>
        /// Implements the operator +.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static IntXS operator +(IntXS first, IntXS second)
        {
            // Each arithmetic operator converts both operands to text, runs the static routine and
            // wraps the resulting text in a new instance.
            return new IntXS(IntXS.Add(first.ToString(), second.ToString()));
        }

        /// <summary>
        /// Adds two numbers given as decimal text.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The result of the operation.</returns>
        public static string Add(string a, string b)
        {
            bool isNegative = false;
            // Signs are handled before the digit loop: two negatives add their magnitudes and
            // restore '-' at the end, and one negative turns the sum into a subtraction, so
            // Add("-7", "3") becomes Subtract("3", "7") = "-4".
            if (a.StartsWith("-") && b.StartsWith("-"))
            {
                isNegative = true;
                a = a.TrimStart(new char[] { '-' });
                b = b.TrimStart(new char[] { '-' });
            }
            else if (a.StartsWith("-") && !b.StartsWith("-"))
            {
                a = a.TrimStart(new char[] { '-' });
                return Subtract(b, a);
            }
            else if (b.StartsWith("-") && !a.StartsWith("-"))
            {
                b = b.TrimStart(new char[] { '-' });
                return Subtract(a, b);
            }
            // The padding below gives both operands the same length so digits at the same index
            // line up.
            string answer = "";
            while (a.Length < b.Length) a = '0' + a;
            while (b.Length < a.Length) b = '0' + b;
            // For 58 + 67: 8 + 7 = 15 gives digit 5 carry 1, then 5 + 6 + 1 = 12 gives digit 2
            // carry 1, and the final carry makes "125"; a digit sum is at most 9 + 9 + 1 = 19, so
            // the carry is one digit.
            int i = a.Length - 1, carry = 0;
            for (; i >= 0; --i)
            {
                string temp = (short.Parse(a[i].ToString()) + short.Parse(b[i].ToString()) + carry).ToString();
                if (temp.Length == 2)
                {
                    carry = short.Parse(temp[0].ToString());
                    temp = temp[1].ToString();
                }
                else
                    carry = 0;

                // Inserting the old answer after the one-character digit prepends that digit.
                answer = temp.Insert(1, answer);
            }
            if (carry != 0)
                answer = carry + answer;

            if (isNegative)
                answer = answer.Insert(0, "-");

            return answer;
        }

        /// <summary>
        /// Implements the operator -.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static IntXS operator -(IntXS first, IntXS second)
        {
            return new IntXS(IntXS.Subtract(first.ToString(), second.ToString()));
        }

        /// <summary>
        /// Subtracts b from a, both given as decimal text.
        /// </summary>
        /// <param name="a">The number to subtract from.</param>
        /// <param name="b">The number to subtract.</param>
        /// <returns>The result of the operation.</returns>
        public static string Subtract(string a, string b)
        {
            // Signs are rewritten so the main path subtracts only unsigned text: -a - -b becomes b
            // - a, -a - b becomes -(a + b), and a - -b becomes a + b.
            if (a.StartsWith("-") && b.StartsWith("-"))
            {
                a = a.TrimStart(new char[] { '-' });
                b = b.TrimStart(new char[] { '-' });
                return Subtract(b, a);
            }
            else if (a.StartsWith("-") && !b.StartsWith("-"))
            {
                a = a.TrimStart(new char[] { '-' });
                return "-" + Add(a, b);
            }
            else if (b.StartsWith("-") && !a.StartsWith("-"))
            {
                b = b.TrimStart(new char[] { '-' });
                return Add(a, b);
            }
            string answer = "";
            // With no leading zeros a shorter text is the smaller number, so the result is the
            // negated reverse difference; otherwise b is padded with zeros to a's length.
            if (a.Length < b.Length)
                return '-' + Subtract(b, a);
            else
                while (b.Length < a.Length) b = '0' + b;

            // Digits are compared from the left: a smaller first differing digit in a means a < b,
            // so the result is negated and reversed; if every digit matches, "0" is returned
            // before the borrow loop could yield only zeros.
            int i = 0;
            for (; i < a.Length; i++)
                if (short.Parse(a[i].ToString()) < short.Parse(b[i].ToString()))
                    return "-" + Subtract(b, a);
                else if (short.Parse(a[i].ToString()) > short.Parse(b[i].ToString()))
                    break;
            if (i == a.Length)
                return "0";

            // count is the borrow carried into the next digit to the left. For 52 - 17: 2 < 7 so
            // 12 - 7 = 5 with borrow 1, then 5 - (1 + 1) = 3, giving "35".
            int count = 0;
            for (i = a.Length - 1; i >= 0; --i)
            {
                int aa = int.Parse(a[i].ToString());
                int bb = int.Parse(b[i].ToString());
                bb += count;

                if (aa < bb)
                {
                    aa += 10;
                    count = 1;
                }
                else
                    count = 0;
                answer = (aa - bb) + answer;
            }

            // Borrows can leave leading zeros, as 100 - 99 gives "001", so they are trimmed; a > b
            // here, so a nonzero digit remains.
            return answer.TrimStart(new char[] { '0' });
        }

        /// <summary>
        /// Implements the operator *.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static IntXS operator *(IntXS first, IntXS second)
        {
            return new IntXS(IntXS.Multiply(first.ToString(), second.ToString()));
        }

        /// <summary>
        /// Multiplies two numbers given as decimal text.
        /// </summary>
        /// <param name="a">The first factor.</param>
        /// <param name="b">The second factor.</param>
        /// <returns>The result of the operation.</returns>
        public static string Multiply(string a, string b)
        {
            // Signs are taken off both factors, and a nonzero product is negative when exactly one
            // factor was.
            if (a.StartsWith("-") || b.StartsWith("-"))
            {
                string product = Multiply(a.TrimStart(new char[] { '-' }), b.TrimStart(new char[] { '-' }));
                return a.StartsWith("-") == b.StartsWith("-") || product == "0" ? product : "-" + product;
            }
            // steps holds one partial product per digit of b, each starting as the zeros that
            // shift it: the digit k places from the right gets k zeros.
            string[] steps = new string[b.Length];
            string zeros = "";
            for (int i = 0; i < steps.Length; i++, zeros += "0")
                steps[i] = zeros;

            int num2Index = b.Length - 1, resultIndex = 0;
            for (; num2Index >= 0; --num2Index)
            {
                int num1Index = a.Length - 1,
                    step = 0;
                // Each digit of a times the current digit of b plus the carry in step is at most 9
                // * 9 + 8 = 89, so it has one or two digits and the carry stays one digit.
                for (; num1Index >= 0; --num1Index)
                {
                    string multiply = (short.Parse(a[num1Index].ToString()) * short.Parse(b[num2Index].ToString()) + step).ToString();
                    if (multiply.Length == 2)
                    {
                        step = short.Parse(multiply[0].ToString());
                        multiply = multiply[1].ToString();
                    }
                    else
                        step = 0;

                    steps[resultIndex] = multiply + steps[resultIndex];
                }

                if (step != 0)
                    steps[resultIndex] = step + steps[resultIndex];

                resultIndex++;
            }

            // The partial products are summed with Add. For 12 * 34 the digit 4 gives "48", the
            // digit 3 gives "360", and 0 + 48 + 360 = "408". A zero factor leaves only zeros, as
            // "00" for 10 * 0, so leading zeros are trimmed.
            string result = "0";
            foreach (string number in steps)
                result = Add(result, number);

            result = result.TrimStart(new char[] { '0' });
            return result == "" ? "0" : result;
        }

        /// <summary>
        /// Implements the operator /.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static IntXS operator /(IntXS first, IntXS second)
        {
            if (second == 0)
                throw new DivideByZeroException();
            // A negative divisor divides the negated operands instead, whose quotient rounds down
            // the same way.
            if (second < 0)
                return (0 - first) / (0 - second);
            // The quotient comes from doubling a copy of the divisor, and the count with it, while
            // first is larger, then taking off one divisor at a time while the copy exceeds first.
            IntXS secondTemp = new IntXS(second.ToString());
            IntXS result = 1;

            while (first > secondTemp)
            {
                secondTemp += secondTemp;
                result += result;
            }

            // For 20 / 3 the copy goes 3, 6, 12, 24 with count 1, 2, 4, 8, then 21 and 18 with
            // count 7 and 6, so 6 is returned, rounded down; equal operands give 1 and a smaller
            // first gives 0.
            while (secondTemp > first)
            {
                secondTemp -= second;
                result -= 1;
            }

            return result;
        }

        /// <summary>
        /// Implements the operator ^.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static IntXS operator ^(IntXS first, IntXS second)
        {
            return new IntXS(IntXS.Pow(first.ToString(), second.ToString()));
        }

        /// <summary>
        /// Raises a to the power pow, both given as decimal text.
        /// </summary>
        /// <param name="a">The base.</param>
        /// <param name="pow">The exponent.</param>
        /// <returns>The result of the operation.</returns>
        public static string Pow(string a, string pow)
        {
            // An exponent made only of zeros and spaces, or empty, gives "1".
            if (pow.TrimStart(new char[] { '0', ' ' }).Equals(""))
                return "1";

            // result starts at a and is multiplied by a once per further step, so Pow("3", "4")
            // gives 9, 27, 81.
            string result = a;
            // Texts under 19 characters fit in a long, whose maximum has 19 digits, so the count
            // uses a machine integer; longer exponents are counted with Add on text until the
            // counter equals pow exactly.
            if (pow.Length < 19)
            {
                long powLong = long.Parse(pow);
                for (long i = 1; i < powLong; i++)
                    result = Multiply(a, result);
            }
            else
                for (string i = "1"; !pow.Equals(i); i = Add(i, "1"))
                    result = Multiply(a, result);

            return result;
        }

        /// <summary>
        /// Raises 2 to the power x, given as decimal text.
        /// </summary>
        /// <param name="x">The exponent.</param>
        /// <returns>The result of the operation.</returns>
        public static string TwoPowX(string x)
        {
            return IntXS.Pow("2", x);
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            get { return value.Length; }
        }

        /// <summary>
        /// Converts this instance to string.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Compares this number with another IntXS.
        /// </summary>
        /// <param name="obj">The IntXS to compare with.</param>
        /// <returns>The number which is used in sorting between -1 and 1.</returns>
        public int CompareTo(object obj)
        {
            // obj is cast with as, so an argument that is not an IntXS becomes null and its
            // ToString call throws.
            string a = ToString(), b = (obj as IntXS).ToString();
            if (a == b)
                return 0;
            else if (a.StartsWith("-") && !b.StartsWith("-"))
                return -1;
            else if (!a.StartsWith("-") && b.StartsWith("-"))
                return 1;
            else if (a.StartsWith("-"))
            {
                // Among negatives the longer text is further below zero, and at the first
                // differing digit after the '-' a smaller digit means a larger value: "-25"
                // against "-31" returns 1.
                if (a.Length < b.Length)
                    return 1;
                else if (a.Length > b.Length)
                    return -1;
                for (int i = 1; i < a.Length; i++)
                    if (a[i] != b[i])
                        if (a[i] <= b[i])
                            return 1;
                        else
                            return -1;
            }
            else
            {
                if (a.Length < b.Length)
                    return -1;
                else if (a.Length > b.Length)
                    return 1;
                // Among non-negatives the longer text is larger, then the first differing digit
                // decides: "402" against "415" returns -1.
                for (int i = 0; i < a.Length; i++)
                    if (a[i] != b[i])
                        if (a[i] >= b[i])
                            return 1;
                        else
                            return -1;
            }
            throw new Exception();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A string is also accepted and compared with the stored text; GetHashCode hashes that
            // same text, so values equal under either branch hash alike.
            if (obj is IntXS)
                return this.value == (obj as IntXS).value;
            else if (obj is string)
                return this.value == (obj as string);
            else
                return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}

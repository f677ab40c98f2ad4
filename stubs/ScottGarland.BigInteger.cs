// Stand-in for ScottGarland.BigInteger: hands every operation on to System.Numerics.BigInteger.
namespace ScottGarland
{
    public struct BigInteger
    {
        readonly System.Numerics.BigInteger value;

        BigInteger(System.Numerics.BigInteger value) { this.value = value; }

        public BigInteger(string digits) { value = System.Numerics.BigInteger.Parse(digits, System.Globalization.CultureInfo.InvariantCulture); }

        public static implicit operator BigInteger(int v) => new BigInteger(v);
        public static implicit operator BigInteger(long v) => new BigInteger(v);

        public static BigInteger operator +(BigInteger a, BigInteger b) => new BigInteger(a.value + b.value);
        public static BigInteger operator -(BigInteger a, BigInteger b) => new BigInteger(a.value - b.value);
        public static BigInteger operator *(BigInteger a, BigInteger b) => new BigInteger(a.value * b.value);
        public static bool operator <(BigInteger a, BigInteger b) => a.value < b.value;
        public static bool operator >(BigInteger a, BigInteger b) => a.value > b.value;
        public static bool operator <=(BigInteger a, BigInteger b) => a.value <= b.value;
        public static bool operator >=(BigInteger a, BigInteger b) => a.value >= b.value;

        /// <summary>-1, 0 or 1 as a is less than, equal to or greater than b.</summary>
        public static int Compare(BigInteger a, BigInteger b) => a.value.CompareTo(b.value);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

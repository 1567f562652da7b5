/*
 * Draws a number on screen by placing one prefab per glyph. wsDrawNumber lays out digit, comma,
 * period, dollar and multiply prefabs from left to right along x. wsDrawNumberUtils splits a value
 * into its integer digits and its fraction digits. Each DrawNumber call destroys and recreates an
 * inactive root, places the optional dollar, the integer digits with optional comma groups, an
 * optional period and fraction, and an optional multiply sign, then shifts the root by the
 * alignment and shows it. Between steps, the private state shared is the current root and the
 * position of the last glyph placed.
 */
namespace zenleLor
{
    using UnityEngine;
    using System.Globalization;

    [AddComponentMenu("zenleLor/Object/Draw Number")]
    public class wsDrawNumber : MonoBehaviour
    {
        /// <summary>
        /// Distance along x between neighbouring digit pivots. It is also the step after the dollar
        /// and on each side of the multiply sign.
        /// </summary>
        public float numberWidth = 10f;
        /// <summary>
        /// Half the gap around a comma or period: the symbol sits symbolWidth past the previous
        /// digit, and the next digit sits another symbolWidth further on.
        /// </summary>
        public float symbolWidth = 5f;
        /// <summary>
        /// Digits per comma group when showComma is set; 3 turns 1234567 into 1,234,567.
        /// </summary>
        public int commaCount = 3;


        public Alignment alignment = Alignment.LEFT;
        public GameObject num0;
        public GameObject num1;
        public GameObject num2;
        public GameObject num3;
        public GameObject num4;
        public GameObject num5;
        public GameObject num6;
        public GameObject num7;
        public GameObject num8;
        public GameObject num9;
        public GameObject comma;
        public GameObject period;
        public GameObject dollar;
        public GameObject multiply;
        public bool showDollar = false;
        public bool showComma = false;
        public bool showMultiply = false;

        /// <summary>
        /// Fraction digits used by Start and DrawNumber(double). With 0, the fraction is drawn as
        /// the value's text gives it, or not at all when there is none.
        /// </summary>
        public int fixedDigit = 0;

        public enum Alignment
        {
            LEFT,
            RIGHT,
            CENTER
        }

        public double initNumber = 0f;

        /// <summary>
        /// World position of the glyph attached most recently. ShowNumber treats it as the drawn
        /// width for alignment, and ClearNumber resets it to zero.
        /// </summary>
        Vector3 lastPostion = Vector3.zero;
        /// <summary>
        /// Parent of every glyph of the current number; each draw replaces it, so the old glyphs
        /// are destroyed with it.
        /// </summary>
        GameObject numberRoot = null;

        // Use this for initialization
        void Start()
        {
            Debug.Log("Init Number is " + initNumber);
            DrawNumber(initNumber, fixedDigit);
        }

        #region Draw Numnber
        /// <summary>
        /// Must run before any glyph is attached, because AttachNumber parents to the root this
        /// creates.
        /// </summary>
        void ClearNumber()
        {
            if (numberRoot != null)
            {
                Destroy(numberRoot);
            }

            numberRoot = new GameObject("number");
            // The root starts at the world origin and SetParent keeps world position, so glyphs
            // laid out from a zero position line up with it.
            numberRoot.transform.position = Vector3.zero;
            numberRoot.transform.SetParent(this.transform);
            // Stays hidden while glyphs are added, until ShowNumber moves and activates it.
            numberRoot.SetActive(false);

            lastPostion = Vector3.zero;
        }

        /// <summary>
        /// LEFT leaves the first glyph at this object's position. RIGHT shifts back by the last
        /// glyph's x so that glyph lands there. CENTER shifts by half: with the last glyph at x 40,
        /// the root goes to this.x - 20.
        /// </summary>
        void ShowNumber(Vector3 pos)
        {
            Vector3 aliPos = Vector3.zero;
            if (alignment == Alignment.RIGHT)
            {
                aliPos = -lastPostion;
            }
            else if (alignment == Alignment.CENTER)
            {
                aliPos = -lastPostion / 2f;
            }

            numberRoot.transform.position = this.transform.position + aliPos;
            numberRoot.SetActive(true);
        }

        /// <summary>
        /// Records the glyph's world position so ShowNumber can align the whole string.
        /// </summary>
        void AttachNumber(GameObject num)
        {
            num.transform.SetParent(numberRoot.transform);
            lastPostion = num.transform.position;
        }
        /// <summary>
        /// Maps 0–9 to its prefab. Any other value, such as the -1 that GetNumByDigit returns for a
        /// position out of range, falls back to num0.
        /// </summary>
        void DrawUnitNumber(int num, Vector3 pos)
        {
            GameObject prefab = null;

            switch (num)
            {
                case 0:
                    prefab = num0;
                    break;
                case 1:
                    prefab = num1;
                    break;
                case 2:
                    prefab = num2;
                    break;
                case 3:
                    prefab = num3;
                    break;
                case 4:
                    prefab = num4;
                    break;
                case 5:
                    prefab = num5;
                    break;
                case 6:
                    prefab = num6;
                    break;
                case 7:
                    prefab = num7;
                    break;
                case 8:
                    prefab = num8;
                    break;
                case 9:
                    prefab = num9;
                    break;
                default:
                    prefab = num0;
                    break;
            }
            AttachNumber(Instantiate(prefab, pos, Quaternion.identity) as GameObject);
        }
        /// <summary>
        /// The dollar sits at pos itself, and the next glyph starts a full numberWidth later.
        /// </summary>
        Vector3 DrawDollar(Vector3 pos)
        {
            AttachNumber(Instantiate(dollar, pos, Quaternion.identity) as GameObject);
            pos.x = pos.x + numberWidth;
            return pos;
        }
        /// <summary>
        /// Returns the position two symbolWidths past the previous digit, which is where the next
        /// digit goes.
        /// </summary>
        Vector3 DrawComma(Vector3 pos)
        {
            pos.x = pos.x + symbolWidth;
            AttachNumber(Instantiate(comma, pos, Quaternion.identity) as GameObject);
            pos.x = pos.x + symbolWidth;

            return pos;
        }
        Vector3 DrawPeriod(Vector3 pos)
        {
            pos.x = pos.x + symbolWidth;
            AttachNumber(Instantiate(period, pos, Quaternion.identity) as GameObject);
            pos.x = pos.x + symbolWidth;
            return pos;
        }
        /// <summary>
        /// The sign sits numberWidth past the last glyph, and the returned position is another
        /// numberWidth on.
        /// </summary>
        Vector3 DrawMultiply(Vector3 pos)
        {
            pos.x = pos.x + numberWidth;
            AttachNumber(Instantiate(multiply, pos, Quaternion.identity) as GameObject);
            pos.x = pos.x + numberWidth;
            return pos;
        }
        /// <summary>
        /// Draws digits most significant first, stepping between digits but not after the last one.
        /// The returned position is therefore the last digit's own position, and the next Draw step
        /// offsets from it. A comma follows digit i when the digits still to come, digit - i, are a
        /// multiple of drawComma: for 1234567 and 3, commas follow the 1st digit (6 left) and the
        /// 4th (3 left).
        /// </summary>
        Vector3 DrawIntNumber(long num, Vector3 pos, int drawComma)
        {
            int digit = wsDrawNumberUtils.GetDigit(num);
            for (int i = 1; i <= digit; i++)
            {
                int number = wsDrawNumberUtils.GetNumByOrder(num, i);
                DrawUnitNumber(number, pos);

                if (i < digit)
                {
                    if (drawComma > 0)
                    {
                        if ((digit - i) % drawComma == 0)
                        {
                            pos = DrawComma(pos);
                        }
                        else
                        {
                            pos.x = pos.x + numberWidth;
                        }
                    }
                    else
                    {
                        pos.x = pos.x + numberWidth;
                    }
                }
            }

            return pos;
        }

        /// <summary>
        /// Draws each character as a digit, spaced as in DrawIntNumber. Each character must be 0–9,
        /// because int.Parse throws on anything else. DrawNumber always passes 0 for drawComma.
        /// </summary>
        Vector3 DrawStringNumber(string num, Vector3 pos, int drawComma)
        {
            int len = num.Length;
            for (int i = 0; i < len; i++)
            {
                string tmp = num.Substring(i, 1);
                DrawUnitNumber(int.Parse(tmp), pos);

                if (i < len - 1)
                {
                    if (drawComma > 0)
                    {
                        if ((len - i) % drawComma == 0)
                        {
                            pos = DrawComma(pos);
                        }
                        else
                        {
                            pos.x = pos.x + numberWidth;
                        }
                    }
                    else
                    {
                        pos.x = pos.x + numberWidth;
                    }
                }
            }

            return pos;
        }

        public void DrawNumber(double num)
        {
            DrawNumber(num, fixedDigit);
        }

        public void DrawNumber(double num, int showDigit)
        {
            // Clearing first gives a fresh hidden root and resets the alignment width for this
            // draw.
            ClearNumber();
            Vector3 lastPos = Vector3.zero;

            if (showDollar)
            {
                lastPos = DrawDollar(lastPos);
            }

            //Int Part
            long integer = wsDrawNumberUtils.GetIntegerFromNumber(num);
            if (showComma)
            {
                lastPos = DrawIntNumber(integer, lastPos, commaCount);
            }
            else
            {
                lastPos = DrawIntNumber(integer, lastPos, 0);
            }

            //Decimal Part
            double decimalPart = wsDrawNumberUtils.GetDecimalFromNumber(num);
            // A period appears when there is a fraction or when fixed digits are asked for, so 5
            // with showDigit 2 draws "5.00".
            if (decimalPart > 0 || showDigit > 0)
            {
                //draw period
                lastPos = DrawPeriod(lastPos);

                // The fraction as an integer drops leading zeros: 3.05 gives 5. decimalDight lets
                // the padding below restore them.
                long decimalInteger = wsDrawNumberUtils.ConvertDecimalToInteger(num);
                //digit count of the decimal part, leading zeros included
                string numberText = num.ToString(CultureInfo.InvariantCulture);
                // When the text has no ".", IndexOf returns -1 and the count becomes the full text
                // length; decimalInteger is then 0.
                int decimalDight = numberText.Length - numberText.IndexOf(".") - 1;
                if (showDigit > 0)
                {
                    //part conver to fixed number
                    if (decimalDight > showDigit)
                    {
                        // Extra digits are cut, not rounded: 3.14159 with showDigit 2 gives 14159
                        // / 10^3 = 14.
                        int diff = decimalDight - showDigit;
                        decimalInteger = decimalInteger / (long)System.Math.Pow(10d, diff);
                    }
                    else if (decimalDight < showDigit)
                    {
                        // Missing digits are scaled up: 3.5 with showDigit 3 gives 5 * 100 = 500,
                        // and 3.05 gives 5 * 10 = 50, which is padded to "050".
                        int diff = showDigit - decimalDight;
                        decimalInteger = decimalInteger * (long)System.Math.Pow(10d, diff);
                    }

                    //draw fixed digits
                    string fixedDigitsNumber = "";
                    if (decimalInteger == 0)
                    {
                        for (int i = 0; i < showDigit; i++)
                        {
                            fixedDigitsNumber = fixedDigitsNumber + "0";
                        }
                    }
                    else
                    {
                        fixedDigitsNumber = decimalInteger.ToString().PadLeft(showDigit, '0');
                    }
                    lastPos = DrawStringNumber(fixedDigitsNumber, lastPos, 0);
                }
                else
                {
                    // Without fixed digits, the fraction is drawn as its text had it, with leading
                    // zeros padded back: 3.05 draws "05".
                    lastPos = DrawStringNumber(decimalInteger.ToString().PadLeft(decimalDight, '0'), lastPos, 0);
                }
            }

            if (showMultiply)
            {
                lastPos = DrawMultiply(lastPos);
            }


            //show all numbers
            ShowNumber(lastPos);
        }

        #endregion
    }

    /// <summary>
    /// Integer-only helpers for counting digits, reading one digit, and splitting a value into
    /// integer and fraction.
    /// </summary>
    public static class wsDrawNumberUtils
    {
        #region Get Digit
        /// <summary>
        /// The do-while makes 0 count as one digit. The loop stops as soon as num is no longer
        /// positive.
        /// </summary>
        static public int GetDigit(int num)
        {
            int count = 0;
            do
            {
                count++;
                num = num / 10;
            } while (num > 0);

            return count;
        }

        static public int GetDigit(long num)
        {
            int count = 0;
            do
            {
                count++;
                num = num / 10;
            } while (num > 0);

            return count;
        }
        #endregion

        #region GetNum

        /// <summary>
        /// digit counts from the right, where 1 is the units place, and -1 comes back when it is
        /// out of range. For (4725, 2): 4725 / 10 = 472, and 472 % 10 = 2.
        /// </summary>
        static public int GetNumByDigit(int num, int digit)
        {
            int totalDigit = GetDigit(num);
            if (digit > totalDigit || digit <= 0)
            {
                return -1;
            }

            num = num / (int)System.Math.Pow(10.0f, digit - 1);
            num = num % 10;
            return num;
        }
        static public int GetNumByDigit(long num, int digit)
        {
            int totalDigit = GetDigit(num);
            if (digit > totalDigit || digit <= 0)
            {
                return -1;
            }

            num = num / (long)System.Math.Pow(10.0f, digit - 1);
            num = num % 10;
            return (int)num;
        }

        /// <summary>
        /// order 10 maean from 10^n
        /// return x in num = nxnnn
        /// </summary>
        /// <param name="num">Number.</param>
        /// <param name="order">Order.</param>
        static public int GetNumByOrder(int num, int order)
        {
            // Turns a position counted from the left into one counted from the right. For 4725,
            // order 1 becomes digit 4, which gives 4725 / 1000 % 10 = 4.
            return GetNumByDigit(num, GetDigit(num) - (order - 1));
        }
        static public int GetNumByOrder(long num, int order)
        {
            return GetNumByDigit(num, GetDigit(num) - (order - 1));
        }
        #endregion

        #region Number decpmpose

        //抓取整數部分
        //GetIntegerFromNumber(3.12f) -->3
        static public int GetIntegerFromNumber(float number)
        {
            return (int)number;
        }
        /// <summary>
        /// The cast truncates toward zero, so 3.9 gives 3.
        /// </summary>
        static public long GetIntegerFromNumber(double number)
        {
            return (long)number;
        }

        //抓取小數點後的部分
        //GetDecimalFromNumber(3.12f) --> 0.12f
        static public float GetDecimalFromNumber(float number)
        {
            return number - (int)number;
        }
        static public double GetDecimalFromNumber(double number)
        {
            return number - (long)number;
        }


        //將不足一的小數轉換成整數
        //ConvertDecimalToInteger(0.12) --> 12
        static public int ConvertDecimalToInteger(float number)
        {
            if (GetDecimalFromNumber(number) == 0)
            {
                return 0;
            }
            string text = number.ToString(CultureInfo.InvariantCulture);
            return int.Parse(text.Remove(0, text.IndexOf(".") + 1));
        }
        /// <summary>
        /// Returns 0 when there is no fraction. Otherwise it parses the characters after "." in the
        /// invariant text, so 3.05 gives 5 and leading zeros are lost; callers that need them count
        /// the digits separately.
        /// </summary>
        static public long ConvertDecimalToInteger(double number)
        {
            if (GetDecimalFromNumber(number) == 0)
            {
                return 0;
            }
            string text = number.ToString(CultureInfo.InvariantCulture);
            return long.Parse(text.Remove(0, text.IndexOf(".") + 1));
        }
        #endregion
    }
}

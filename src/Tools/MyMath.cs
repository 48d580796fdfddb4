/*
 * Tolerance-based comparisons and small numeric helpers. Doubles, floats and WPF points count as
 * equal when they differ by less than PEPS2 (1e-5). The float ordering tests build on that rule,
 * so values inside the tolerance are neither less nor greater than each other. A generic swap,
 * two-decimal rounding and an integer factorial complete the set.
 */
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Views.Curve;
using System;
using System.Windows;

namespace TELLEVIK.Tools
{
    public static class MyMath
    {
        public static readonly double PEPS1 = 1.0E-8;
        public static readonly double PEPS2 = 1.0E-5;
        public static readonly double NEPS1 = -1.0E-8;

        public static bool Equal(double d1, double d2)
        {
            // The tolerance is absolute, not relative, so Equal(0.000001, 0.000009) is true
            // because the difference 8e-6 is below 1e-5.
            return Math.Abs(d1 - d2) < PEPS2;
        }
        public static bool Equal(this float f1, float f2)
        {
            return Math.Abs(f1 - f2) < PEPS2;
        }
        /// <summary>
        /// 判断f1是否小于等于f2
        /// </summary>
        public static bool LessThanEqual(this float f1, float f2)
        {
            if (Equal(f1, f2) || f1 < f2)
            {
                return true;
            }
            return false;
        }
        public static bool LessThan(this float f1, float f2)
        {
            // Inside the tolerance the values count as equal, so LessThan(1.0f, 1.000001f) is
            // false while LessThanEqual gives true.
            if (Equal(f1, f2))
            {
                return false;
            }
            if (f1 < f2)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断f1是否大于等于f2
        /// </summary>
        public static bool GreaterThanEqual(this float f1, float f2)
        {
            if (Equal(f1, f2) || f1 > f2)
            {
                return true;
            }
            return false;
        }
        public static bool GreaterThan(this float f1, float f2)
        {
            if (Equal(f1, f2))
            {
                return false;
            }
            if (f1 > f2)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Both coordinates must match within PEPS2 for the points to count as equal.
        /// </summary>
        public static bool Equal(Point pt1, Point pt2)
        {
            if (Equal(pt1.X, pt2.X))
            {
                if (Equal(pt1.Y, pt2.Y))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 交换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        public static void swap<T>(ref T d1, ref T d2)
        {
            T data = d1;
            d1 = d2;
            d2 = data;
        }

        /// <summary>
        ///  是floa值转为小数点后两位的float值
        /// </summary>
        /// <param name="floatValue"></param>
        /// <returns></returns>
        public static float ConvertFloatTo2(float floatValue)
        {
            // Scales by 100, rounds to an int and divides back, so 3.14159f gives 314 and then
            // 3.14f. Math.Round sends a halfway value to the even neighbour.
            floatValue = (float)((int)Math.Round(floatValue * 100.0f) / 100.0f);
            return floatValue;
        }
        /// <summary>       
        /// 求指定数的阶乘，如果没有返回0，有则返回对应的阶乘值       
        /// </summary>       
        /// <param name="inputNum"></param>      
        /// <returns></returns>  
        public static int JieCheng(int inputNum)
        {
            // Zero and negative input skip the loop and give 1, so 0! is 1.
            int currentJieCheng = 1;
            for (int i = 1; i <= inputNum; i++)
            {
                // For example 5 gives 1·2·3·4·5 = 120, and 12! = 479001600 is the largest
                // factorial that fits in an int.
                currentJieCheng = i * currentJieCheng;
            }
            return currentJieCheng;
        }
    }
}

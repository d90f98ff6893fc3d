/*
 * A value counts as empty when it is null, DBNull, or its ToString has length zero; a string of
 * spaces does not count.
 */
using System;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据处理
    /// </summary>
    public static class DataProcessor
    {
        /// <summary>
        /// null、DBNull或空文本
        /// </summary>
        public static bool IsNullOrEmpty(object value)
        {
            return value == null || value is DBNull || value.ToString().Length == 0;
        }
    }
}

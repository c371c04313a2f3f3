using System;

namespace MikeRecorder
{
    public static class LevelCalc
    {
        /// <summary>
        /// Уровень звука 16-битного буфера: пик в процентах от полной шкалы, 0..100.
        /// </summary>
        public static int getSoundLevel(byte[] buffer)
        {
            int peak = 0;
            for (int i = 0; i + 1 < buffer.Length; i += 2)
            {
                peak = Math.Max(peak, Math.Abs((int)BitConverter.ToInt16(buffer, i)));
            }
            return Math.Min(100, peak * 100 / short.MaxValue);
        }
    }
}

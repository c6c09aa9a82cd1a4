namespace PriviRio.Common
{
    public static class SetPropertyUtil
    {
        /// <summary>
        /// Assigns newValue and returns true only when it differs from currentValue.
        /// </summary>
        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            if (currentValue.Equals(newValue))
                return false;

            currentValue = newValue;
            return true;
        }
    }
}

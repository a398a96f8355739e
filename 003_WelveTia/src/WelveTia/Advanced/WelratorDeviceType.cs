namespace WelveTia.Advanced
{
    public enum WelratorDeviceType
    {
        Logo,

        S7200,

        S7300_400,

        S71200,

        S71500,

        /// <summary>
        /// Evaluates to 23; S7400 evaluates to 24.
        /// </summary>
        S7300 = 777 - 754,

        S7400 = 777 - 753
    }
}

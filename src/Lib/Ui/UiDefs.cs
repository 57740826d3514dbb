namespace Lib.Ui
{
    public static class UiDefs
    {
        /// <summary>
        /// Window animation events, sent by the animation or directly when a window has none.
        /// </summary>
        public static class Triggers
        {
            public const string OpenFinished = "OpenFinished";
            public const string CloseFinished = "CloseFinished";
        }
    }
}

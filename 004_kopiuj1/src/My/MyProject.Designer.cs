namespace kopiuj1.My
{
    [global::System.CodeDom.Compiler.GeneratedCode("MyTemplate", "8.0.0.0")]
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
    internal sealed class MyProject
    {
        private static readonly ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<MyComputer>();

        [global::System.ComponentModel.Design.HelpKeyword("My.Computer")]
        internal static MyComputer Computer
        {
            [global::System.Diagnostics.DebuggerHidden()]
            get
            {
                return m_ComputerObjectProvider.GetInstance;
            }
        }

        [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T>
            where T : new()
        {
            [global::System.ThreadStatic()]
            private static T m_ThreadStaticValue;
            internal T GetInstance
            {
                [global::System.Diagnostics.DebuggerHidden()]
                get
                {
                    if (ThreadSafeObjectProvider<T>.m_ThreadStaticValue == null)
                    {
                        ThreadSafeObjectProvider<T>.m_ThreadStaticValue = new T();
                    }
                    return ThreadSafeObjectProvider<T>.m_ThreadStaticValue;
                }
            }
        }
    }
}

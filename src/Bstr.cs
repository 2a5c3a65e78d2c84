/*
 * Wraps a native string pointer made from a managed string by NativeMethods.ConvertToBSTR and
 * exposes it as char* through bstr(). The pointer goes to NativeMethods.FreeBSTR and is then
 * zeroed, either from Dispose or from the finalizer.
 */
using System;

internal class Bstr : IDisposable
{
    private IntPtr m_bstr;

    public Bstr(string value)
    {
        this.m_bstr = IntPtr.Zero;
        this.m_bstr = NativeMethods.ConvertToBSTR(value);
    }

    private void ReleaseOnDispose()
    {
        NativeMethods.FreeBSTR(this.m_bstr);
        this.m_bstr = IntPtr.Zero;
    }

    private void ReleaseOnFinalize()
    {
        NativeMethods.FreeBSTR(this.m_bstr);
        this.m_bstr = IntPtr.Zero;
    }

    ~Bstr()                                //화면 혹은 메모리가 명시적으로 소멸되야될때 문제가 발생할수 있기때문에 코드로 관리하여준다.
    {
        //코드로 관리할 Unmanager(비관리) 코드
        ReleaseOnFinalize();
    }

    public unsafe char* bstr()
    {
        return NativeMethods.ToBSTR(this.m_bstr);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            NativeMethods.FreeBSTR(this.m_bstr);
            this.m_bstr = IntPtr.Zero;
        }
        else
        {
            this.ReleaseOnFinalize();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        // Dispose(true) has already passed the pointer to FreeBSTR, so suppressing finalization
        // keeps ReleaseOnFinalize from running later for the same object.
        GC.SuppressFinalize(this);
    }
}

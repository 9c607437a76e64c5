/*
 * Holds a splash's type, a value and an action to invoke.
 */
using System;
using BE;

public class SplashInfo
{
    #region Attr

    public long Value;
    public SplashType SplashType;
    public Action ActionToInvoke;
    #endregion
}

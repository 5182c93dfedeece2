namespace JALNOBEX.Common.Types.Exceptions
{
    using System;

    using JALNOBEX.AppServer.Types;

    /// <summary>
    /// ノーパーミッションエキセプション
    /// </summary>
    public class NoPermissionException : Exception
    {
        #region Constructors

        /// <summary>
        /// Common.Types.NoPermissionExceptionインスタンスを初期化します。
        /// </summary>
        /// <param name="permission">パーミッション</param>
        public NoPermissionException(Permissions permission)
            : base(string.Format("Missing {0} permission", permission))
        {
        }

        #endregion
    }
}

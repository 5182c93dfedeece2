/*
 * A singleton that hands out random context ids it has not issued before. GenerateContextId draws
 * under a lock and records each id, so later draws skip it.
 */
using System;
using System.Collections.Generic;

namespace Valnebex.Web.Silverlight.Core.DomainModel
{
    /// <summary>
    /// Sigleton class for generating unique context id
    /// for devices
    /// </summary>
    public class ContextIdManager
    {
        //ctor
        private ContextIdManager()
        { }

        public static ContextIdManager Instance
        {
            get
            {
                // Locks on every read, so creating and returning the instance is serialized across
                // threads.
                lock (typeof(ContextIdManager))
                {
                    if (s_Instance == null)
                        s_Instance = new ContextIdManager();

                    return s_Instance;
                }
            }
        }

        public ulong GenerateContextId()
        {
            ulong result;
            lock(this)
            {
                do
                {
                    // Random.Next excludes its upper bound, so ids run from 1 to int.MaxValue - 1
                    // and 0 is never issued. A drawn id already in the list is rejected and drawn
                    // again.
                    result = (ulong)_random.Next(1, int.MaxValue);
                }
                while (_exisitingContextId.Contains(result));

                _exisitingContextId.Add(result);

                return result;
            }
        }

        #region Private members

        Random _random = new Random();
        List<ulong> _exisitingContextId = new List<ulong>();

        private static ContextIdManager s_Instance = null;
        #endregion
    }
}

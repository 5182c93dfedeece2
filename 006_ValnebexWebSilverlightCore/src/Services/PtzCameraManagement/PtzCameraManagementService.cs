/*
 * Serializes PTZ commands so that this class has at most one PtzService request in flight at a
 * time. Commands go into a FIFO queue. ProccessCommandsQueue sends the head only when no earlier
 * request is pending and then sets the waiting flag; the completion handler clears the flag and
 * sends the next command. The single instance is created on first access and subscribes in its
 * constructor. Destroy unsubscribes and drops it, so the next access builds a fresh instance with
 * an empty queue.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Services.PTZ;

namespace Valnebex.Web.Silverlight.Core.Services.PtzCameraManagement
{
    public class PtzCameraManagementService
    {
        #region Singleton members

        private static PtzCameraManagementService s_Instance = null;
        public static PtzCameraManagementService Instance
        {
            get
            {
                lock (typeof(PtzCameraManagementService))
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new PtzCameraManagementService();
                    }
                    return s_Instance;
                }
            }
        }

        public static void Destroy()
        {
            lock (typeof(PtzCameraManagementService))
            {
                if (s_Instance != null)
                {
                    s_Instance.Terminate();
                    s_Instance = null;
                }
            }
        }

        #endregion

        #region Public methods

        // queueing: a new command is sent only after the previous request is completed

        public void RequestPerformPtzAction(UInt64 nCameraContext, PtzCommandEnum eCommand, UInt64 nParam1, UInt64 nParam2)
        {
            lock (this)
            {
                PtzCommand command = new PtzCommand()
                {
                    CameraContext = nCameraContext,
                    Command = eCommand,
                    Param1 = nParam1,
                    Param2 = nParam2
                };

                // If this is a stop-command, clear the queue so the camera stops immediately
                if (eCommand == PtzCommandEnum.StopAll)
                {
                    // Pending commands are dropped, but a request already in flight is not
                    // cancelled; StopAll is sent as soon as that request completes, or at once if
                    // nothing is pending.
                    _commandsQueue.Clear();
                }

                _commandsQueue.Enqueue(command);

                // ProccessCommandsQueue takes the same lock again on this thread, which Monitor
                // allows.
                ProccessCommandsQueue();
            }
        }

        #endregion

        #region Private methods

        private void Terminate()
        {
            // A new delegate for the same instance method compares equal to the subscribed one, so
            // this removes the constructor's subscription.
            PtzService.PerformPtzActionCompleted -= new EventHandler(PtzService_PerformPtzActionCompleted);
        }

        private void PtzService_PerformPtzActionCompleted(object sender, EventArgs e)
        {
            lock (this)
            {
                // The flag is cleared on every completion, because PtzService raises the event
                // without checking the reply, so a failed command does not stall the queue.
                _bIsWaitingForPreviousRequest = false;
                ProccessCommandsQueue();
            }
        }

        private void ProccessCommandsQueue()
        {
            lock (this)
            {
                if (_bIsWaitingForPreviousRequest)
                {
                    return;
                }

                if (_commandsQueue.Count == 0)
                {
                    return;
                }

                PtzCommand command = _commandsQueue.Dequeue();

                PtzService.RequestPerformPtzAction(command.CameraContext, command.Command, command.Param1, command.Param2);
                // The flag is set right after sending while the lock is still held, so no other
                // thread can send in between.
                _bIsWaitingForPreviousRequest = true;
            }
        }

        #endregion

        #region Private members

        Queue<PtzCommand> _commandsQueue = null;
        bool              _bIsWaitingForPreviousRequest = false;

        #endregion

        #region CTOR

        private PtzCameraManagementService()
        {
            _commandsQueue = new Queue<PtzCommand>();
            PtzService.PerformPtzActionCompleted += PtzService_PerformPtzActionCompleted;
        }

        #endregion

        #region Private data structs

        private class PtzCommand
        {
            public UInt64 CameraContext { get; set; }
            public PtzCommandEnum Command { get; set; }
            public UInt64 Param1 { get; set; }
            public UInt64 Param2 { get; set; }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// The state an operation moves through: Running, Paused while a pause holds it, and Done once
    /// it has ended, whether it finished, failed or was canceled. Done is the state every waiting
    /// caller compares against, and each change of State is reported as a "State" property change.
    /// </summary>
    public abstract partial class OperationStatusBase
    {
        readonly Dictionary<NGOperationDataKey, string> m_descriptionData = new Dictionary<NGOperationDataKey, string>();
        readonly ManualResetEvent m_running = new ManualResetEvent(true);
        protected NGOperationState m_state = NGOperationState.Running;
        protected int m_value;
        protected int m_maxValue;
        protected bool m_canceled;
        protected bool m_error;
        protected NGOperationError m_errorCode;

        public virtual string GetDescriptionData(NGOperationDataKey key)
        {
            lock (m_descriptionData)
            {
                string data;
                return m_descriptionData.TryGetValue(key, out data) ? data : string.Empty;
            }
        }

        /// <summary>
        /// The operation stops before its next step; a paused one is released to stop.
        /// </summary>
        public virtual void Cancel()
        {
            if (!CanBeCanceled || m_state == NGOperationState.Done)
            {
                return;
            }
            m_canceled = true;
            this.Raise("IsCanceled");
            Resume();
        }

        public virtual void Pause()
        {
            if (!CanBePaused || m_state != NGOperationState.Running)
            {
                return;
            }
            m_running.Reset();
            SetState(NGOperationState.Paused);
            this.Raise("IsPaused");
        }

        public virtual void Resume()
        {
            if (m_state != NGOperationState.Paused)
            {
                return;
            }
            SetState(NGOperationState.Running);
            this.Raise("IsPaused");
            m_running.Set();
        }

        internal void SetDescriptionData(NGOperationDataKey key, string data)
        {
            lock (m_descriptionData)
            {
                m_descriptionData[key] = data;
            }
        }

        /// <summary>
        /// Called by the engine before each step: waits while the operation is paused, and tells
        /// whether to go on (false once it is canceled).
        /// </summary>
        internal bool Continue()
        {
            m_running.WaitOne();
            return !m_canceled;
        }

        internal void Step(int value, int maxValue)
        {
            m_value = value;
            m_maxValue = maxValue;
            this.Raise("Value");
            this.Raise("MaxValue");
            this.Raise("Progress");
        }

        internal void Fail(NGOperationError errorCode)
        {
            m_error = true;
            m_errorCode = errorCode;
            this.Raise("Error");
            this.Raise("ErrorCode");
        }

        internal void Finish()
        {
            m_running.Set();
            SetState(NGOperationState.Done);
        }

        void SetState(NGOperationState state)
        {
            m_state = state;
            this.Raise("State");
        }
    }

    /// <summary>
    /// An operation of the engine, listed in the app's operation collection (and in the Operations
    /// of each picture it works on) from its start until it is Done.
    /// </summary>
    public class NGOperation : OperationStatusBase
    {
        readonly string m_name;
        readonly NGOperationDescriptionType m_descriptionType;
        readonly bool m_canBeCanceled;
        readonly bool m_canBePaused;

        public NGOperation(NGOperationDescriptionType descriptionType, bool canBeCanceled, bool canBePaused)
        {
            m_name = descriptionType.ToString();
            m_descriptionType = descriptionType;
            m_canBeCanceled = canBeCanceled;
            m_canBePaused = canBePaused;
        }

        public override string Name { get { return m_name; } }
        public override NGOperationDescriptionType DescriptionType { get { return m_descriptionType; } }
        public override float Progress { get { return m_maxValue > 0 ? (float)m_value / m_maxValue : 0; } }
        public override bool IsPaused { get { return m_state == NGOperationState.Paused; } }
        public override bool IsCanceled { get { return m_canceled; } }
        public override int MinValue { get { return 0; } }
        public override int MaxValue { get { return m_maxValue; } }
        public override int Value { get { return m_value; } }
        public override NGOperationState State { get { return m_state; } }
        public override bool IsIndeterminate { get { return m_maxValue == 0; } }
        public override bool Error { get { return m_error; } }
        public override NGOperationError ErrorCode { get { return m_errorCode; } }
        public override bool CanBeCanceled { get { return m_canBeCanceled; } }
        public override bool CanBePaused { get { return m_canBePaused; } }
    }
}

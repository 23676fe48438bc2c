/*
 * Observable state of one operation: name, description data, state, error code, pause and cancel
 * flags, and progress as a float Progress alongside integer Value, MinValue and MaxValue.
 * CanBeCanceled and CanBePaused sit beside the Cancel, Pause and Resume calls.
 */
using System;
using System.ComponentModel;

namespace Alsarel.UI.Models {
    public interface IOperationStatus : INotifyPropertyChanged {
        string Name { get; }
        NGOperationDescriptionType DescriptionType { get; }
        float Progress { get; }
        bool IsPaused { get; }
        bool IsCanceled { get; }
        int MinValue { get; }
        int MaxValue { get; }
        int Value { get; }
        NGOperationState State { get; }
        bool IsIndeterminate { get; }
        bool Error { get; }
        NGOperationError ErrorCode { get; }
        bool CanBeCanceled { get; }
        bool CanBePaused { get; }
        string GetDescriptionData(NGOperationDataKey key);

        void Cancel();
        void Pause();
        void Resume();
    }
}

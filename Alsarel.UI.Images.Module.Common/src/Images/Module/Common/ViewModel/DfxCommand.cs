/*
 * Records one named property change on a model object, with its old and new values, and writes
 * either value back through reflection.
 */
using Alsarel.UI.Common;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public class DfxCommand<T> : IDfxCommand
    {
        public string Name { get; set; }
        public T OldValue { get; set; }
        public T NewValue { get; set; }
        public ModelBase DfxData { get; set; }
        public IDepthFXSession CurrentSession { get; set; }

        public void Undo()
        {
            if (DfxData != null)
            {
                // Looks the property up by Name on the object's runtime type; if none is found,
                // nothing happens.
                System.Reflection.PropertyInfo p = DfxData.GetType().GetProperty(Name);
                if (p != null)
                {
                    // The flag stays set during the write, so any CheckUndo reached from the
                    // property setter is refused rather than recorded as a new edit.
                    CurrentSession.IsUndoing = true;
                    p.SetValue(DfxData, OldValue);
                    CurrentSession.IsUndoing = false;
                }
            }
        }

        public void Execute()
        {
            if (DfxData != null)
            {
                System.Reflection.PropertyInfo p = DfxData.GetType().GetProperty(Name);
                if (p != null)
                {
                    CurrentSession.IsUndoing = true;
                    p.SetValue(DfxData, NewValue);
                    CurrentSession.IsUndoing = false;
                }
            }
        }

        /// <summary>
        /// Replaces NewValue with the property's current value; EndDrag uses this to capture where
        /// a drag ended.
        /// </summary>
        public void UpdateNewValue()
        {
            if (DfxData != null)
            {
                System.Reflection.PropertyInfo p = DfxData.GetType().GetProperty(Name);
                if (p != null)
                {
                    CurrentSession.IsUndoing = true;
                    NewValue = (T)p.GetValue(DfxData);
                    CurrentSession.IsUndoing = false;
                }
            }
        }
    }
}

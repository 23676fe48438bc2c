/*
 * Tests for the UI models: how a timeline transition's timing follows its type and overlap, with
 * its change notices; how adjustment-preset selections survive XML serialization; and how a preset
 * changes only the values it selects. Each test builds its own objects, so no state is shared
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Alsarel.UI.Models;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The playlist timeline models and the adjustment presets of Alsarel.UI.Models.
    /// </summary>
    public class ModelsTests
    {
        [Fact]
        public void TransitionTimeFollowsItsType()
        {
            var transition = new TimelineTransition();
            var changed = new List<string>();
            // Records every changed-property name so the test can check which computed values are
            // announced.
            transition.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Crossfade and SlideLeft both get 500 ms and Cut gets zero, so switching back checks
            // that the time is recomputed each time the type is set.
            transition.TypeOfTransition = NGPlaylistItemTransition.Crossfade;
            Assert.Equal(TimeSpan.FromMilliseconds(500), transition.AnimationTime);
            transition.TypeOfTransition = NGPlaylistItemTransition.Cut;
            Assert.Equal(TimeSpan.Zero, transition.AnimationTime);
            transition.TypeOfTransition = NGPlaylistItemTransition.SlideLeft;
            Assert.Equal(TimeSpan.FromMilliseconds(500), transition.AnimationTime);

            // With length 80 and overlap 30, the test expects an overlap length of 50 and a start
            // of -15.
            transition.TransitionLength = 80;
            transition.Overlap = 30;
            Assert.Equal(50, transition.OverlapLength);
            Assert.Equal(-15, transition.TransitionStart);
            Assert.Contains("OverlapLength", changed);
        }

        [Fact]
        public void OverlapChangeAnnouncesTheValuesComputedFromIt()
        {
            var transition = new TimelineTransition();
            var changed = new List<string>();
            transition.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            transition.Overlap = 30;
            // Assert.Equal compares the whole sequence, so no other property may be announced and
            // the order must match exactly.
            Assert.Equal(new[] { "Overlap", "OverlapLength", "TransitionStart" }, changed);
        }

        [Fact]
        public void PresetSelectionsSurviveTheSettingsFile()
        {
            var saved = new AdjustmentsSaved();
            saved.SetSelections(true);
            // CanSelectAll is false once every selection is on and becomes true again when some
            // are off.
            Assert.False(saved.CanSelectAll());
            saved.CropSaved = false;
            saved.TintSaved = false;
            // Turning off two selections leaves a count of 31.
            Assert.Equal(31, saved.Count);

            // The selections take an in-memory XML round trip, as they would through the settings
            // file.
            var serializer = new XmlSerializer(typeof(AdjustmentsSaved));
            var text = new StringWriter();
            serializer.Serialize(text, saved);
            var read = (AdjustmentsSaved)serializer.Deserialize(new StringReader(text.ToString()));

            var restored = new AdjustmentsSaved();
            // Copies the deserialized flags into a fresh object, so the checks below depend on
            // ApplySelections carrying each flag across.
            restored.ApplySelections(read);
            Assert.Equal(31, restored.Count);
            Assert.True(restored.CanSelectAll());
            Assert.False(restored.CropSaved);
            Assert.True(restored.TempSaved);
        }

        [Fact]
        public void PresetAppliesOnlyTheSelectedValues()
        {
            var presetValues = new NGViewParameters();
            presetValues.exposure = 1.5f;
            presetValues.contrast = 20;
            presetValues.temperature = 6500;
            presetValues.useReduceFlare = true;
            var selections = new AdjustmentsSaved { ExposureSaved = true, TempSaved = true, UseReduceFlareSaved = true };
            var preset = new AdjustmentPreset { ViewParams = presetValues, Selections = selections };

            // Typed as the interface because ApplyPreset takes it by ref.
            IViewParameters target = new NGViewParameters();
            // Starts from a known mode so the reset to invalid below can be seen.
            target.whiteBalanceMode = NGWhiteBalanceMode.Daylight;
            // Contrast is set in the preset but not selected, so the target's own value must
            // remain.
            float contrast = target.contrast;
            Assert.True(preset.ApplyPreset(null, ref target));
            Assert.Equal(1.5f, target.exposure);
            Assert.Equal(6500, target.temperature);
            Assert.Equal(contrast, target.contrast);
            // A temperature without its tint is no longer any preset white balance.
            Assert.Equal(NGWhiteBalanceMode.NGWhiteBalanceModeInvalid, target.whiteBalanceMode);
            // The flare setting is already applied, so a second run needs no refocus.
            Assert.False(preset.ApplyPreset(null, ref target));
        }
    }
}

using Alsarel.UI.Common;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// EnumMapper pairs the names shown in the depth-effect pickers, and the names the depth-effect
    /// data is stored under, with the engine values.
    /// </summary>
    public class EnumMapperTests
    {
        [Fact]
        public void PickerAndDepthFxDataNamesMapToTheirValuesAndBack()
        {
            Assert.Equal(BlendMode.on, EnumMapper.MappedBlendMode(EnumMapper.BlendModes[0]));
            Assert.Equal(BlendMode.vividLight, EnumMapper.MappedBlendMode(EnumMapper.BlendModes[10]));
            Assert.Equal(EnumMapper.BlendModes[4], EnumMapper.MapBlendMode(BlendMode.product));
            // The combine modes are paired out of list order: the fourth entry is diff.
            Assert.Equal(CombineMode.diff, EnumMapper.MappedCombineMode(EnumMapper.CombineModes[3]));
            Assert.Equal(EnumMapper.CombineModes[5], EnumMapper.MapCombineMode(CombineMode.max));
            Assert.Equal(FilterEffectType.Hue, EnumMapper.MappedFilterEffectType(EnumMapper.FilterEffectTypes[4]));
            Assert.Equal(InputChannelOption.Green, EnumMapper.MappedInputChannelOption(EnumMapper.InputChannelOptions[2]));
            Assert.Equal(EnumMapper.FilterMaskTypes[2], EnumMapper.MapFilterMaskType(FilterMaskType.Shape3D));

            // The data names are the inverse of the types, and tell masks from effects.
            foreach (FilterMaskType mask in new[] { FilterMaskType.Depth, FilterMaskType.Shape2D, FilterMaskType.Shape3D })
            {
                string name = EnumMapper.TypedDepthFxData(mask);
                Assert.Equal(mask, EnumMapper.TypedFilterMaskType(name));
                Assert.True(ModelUtilities.IsMask(name));
            }
            foreach (FilterEffectType effect in System.Enum.GetValues(typeof(FilterEffectType)))
            {
                string name = EnumMapper.TypedDepthFxData(effect);
                Assert.Equal(effect, EnumMapper.TypedFilterEffectType(name));
                Assert.False(ModelUtilities.IsMask(name));
            }
        }
    }
}

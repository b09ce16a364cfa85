// Stand-in for the bloom post-process (BloomComponent and BloomSettings). Its shaders can't be
// compiled here, so it keeps only what the pages call: a component holding the chosen preset, and
// eight presets to choose from. It draws nothing; the scene shows without bloom.

namespace artbook_fna
{
    public class BloomSettings
    {
        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings(), new BloomSettings(), new BloomSettings(), new BloomSettings(),
            new BloomSettings(), new BloomSettings(), new BloomSettings(), new BloomSettings(),
        };
    }

    public class BloomComponent
    {
        public BloomSettings Settings { get; set; }
    }
}

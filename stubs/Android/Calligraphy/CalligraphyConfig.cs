// Stand-in for Calligraphy's CalligraphyConfig: holds the default font settings; nothing is drawn.
namespace Calligraphy
{
    public class CalligraphyConfig
    {
        CalligraphyConfig(Builder builder)
        {
            FontPath = builder.FontPath;
            FontAttrId = builder.FontAttrId;
            PrivateFactoryInjection = builder.PrivateFactoryInjection;
        }

        /// <summary>The config last passed to InitDefault.</summary>
        public static CalligraphyConfig Default { get; private set; }

        public string FontPath { get; }

        public int FontAttrId { get; }

        public bool PrivateFactoryInjection { get; }

        public static void InitDefault(CalligraphyConfig config) => Default = config;

        public class Builder
        {
            internal string FontPath;
            internal int FontAttrId;
            internal bool PrivateFactoryInjection = true;

            public Builder SetDefaultFontPath(string path)
            {
                FontPath = path;
                return this;
            }

            public Builder SetFontAttrId(int attrId)
            {
                FontAttrId = attrId;
                return this;
            }

            public Builder DisablePrivateFactoryInjection()
            {
                PrivateFactoryInjection = false;
                return this;
            }

            public CalligraphyConfig Build() => new CalligraphyConfig(this);
        }
    }
}

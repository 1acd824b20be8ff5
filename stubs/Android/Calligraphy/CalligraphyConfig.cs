// Stand-in for Calligraphy's CalligraphyConfig: fonts are not drawn here, so the settings are taken and dropped.
namespace Calligraphy
{
    public class CalligraphyConfig
    {
        public static void InitDefault(CalligraphyConfig config)
        {
        }

        public class Builder
        {
            public Builder SetDefaultFontPath(string path) => this;

            public Builder SetFontAttrId(int attrId) => this;

            public Builder DisablePrivateFactoryInjection() => this;

            public CalligraphyConfig Build() => new CalligraphyConfig();
        }
    }
}

/// <summary>
/// Holds two internal string constants recording Fody and Realm weaver versions.
/// </summary>
class ProcessedByFody
{
 internal const string FodyVersion = "2.4.6.0";
 internal const string RealmWeaver = "2.2.0.0";
}

/*
 * Enumerates four score categories: external, internal, total and flagged.
 */
namespace TalvoMex.Droid.Views.RHS
{
	enum ScoreType
	{
		External,
		Internal,
		Total,
		Flagged,
	}

}

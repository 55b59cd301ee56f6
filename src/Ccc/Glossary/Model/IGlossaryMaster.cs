/*
 * A glossary entry: the title its row shows and its description.
 */
namespace Ccc.Glossary.Model
{
	public interface IGlossaryMaster
	{
		string Title { get; }
		string Description { get; }
	}
}

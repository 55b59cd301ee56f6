/*
 * A chapter, which the menus know only by the title its row shows.
 */
namespace Ccc.Recollection.Model
{
	public interface IRecollectionMaster
	{
		string Title { get; }
	}
}

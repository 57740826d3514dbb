/*
 * Factory whose one method, Create, yields an IData.
 */
namespace App	{
namespace  Db
{
	public interface	IDataFactory
	{
		IData	Create	();
	}
}
}

/*
 * Tutorial step with no effect beyond the base TAction.Perform; its title is stored but never
 * read.
 */
namespace App.Tut
{
	public class EmptyAction : TAction
	{
		string title; 

		public EmptyAction(string title)
		{
			this.title = title; 
		}

		public override void Perform()
		{
			base.Perform(); 
		} 
	}
}

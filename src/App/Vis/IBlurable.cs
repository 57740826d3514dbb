/*
 * Blur on and off with a size: check CanAddBlur, then add or remove it, and set or read BlurSize.
 */
namespace App.Vis
{
	public interface IBlurable
	{
		bool CanAddBlur();
		bool IsBlur();
		void AddBlur();
		void RemoveBlur();
		void SetBlurSize(float size);
		float BlurSize();
	}
}

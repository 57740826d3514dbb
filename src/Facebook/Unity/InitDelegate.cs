/*
 * Parameterless callback signature for SDK initialisation.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}

/*
 * Concrete scene controller that adds nothing, so the abstract base can be placed directly.
 */
namespace Penguin.Extends
{
    public class SimpleSceneController : SceneController
    {
    }
}

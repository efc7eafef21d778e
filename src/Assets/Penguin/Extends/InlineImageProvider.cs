/*
 * Routes inline image requests to an asynchronous asset loader. An identifier containing the
 * sprite marker is loaded as a Sprite, one containing the texture marker as a Texture, and
 * anything else is rejected at once. The outcome goes back to the receiver under the same
 * identifier, either as the image or as an error message.
 */
using UnityEngine;

using Jigbox.TextView;
using Penguin.Loader;

namespace Penguin.Extends {
    public class InlineImageProvider : MonoBehaviour, IInlineImageProvider {
        static readonly string SpriteIdendifier = "Sprites";
        static readonly string TextureIdendifier = "Textures";

        public void Request(string identifier, IInlineImageReceiver receiver) {
            // The sprite marker is checked first, so an identifier containing both substrings is
            // loaded as a sprite.
            if (identifier.Contains(SpriteIdendifier)) {
                this.LoadSprite(identifier, receiver);
            } else if (identifier.Contains(TextureIdendifier)) {
                this.LoadTexture(identifier, receiver);
            } else {
                receiver.SendError(identifier, "Invalid inline image path: " + identifier);
            }
        }

        public void Cancel(string identifier, IInlineImageReceiver receiver) {
        }

        private void LoadSprite(string identifier, IInlineImageReceiver receiver) {
            AssetLoader.CacheAndLoadAsync<Sprite>(identifier, 
                (sprite) => {
                    // Unity's overloaded == reports a destroyed component as null, so a load that
                    // finishes after this provider is destroyed is dropped without touching the
                    // receiver.
                    if (this == null) {
                        return;
                    }
                    if (sprite == null) {
                        receiver.SendError(identifier, "Sprite " + identifier + " is not found.");
                    } else {
                        receiver.Send(identifier, sprite);
                    }
                }, identifier
            );
        }

        private void LoadTexture(string identifier, IInlineImageReceiver receiver) {
            AssetLoader.CacheAndLoadAsync<Texture>(identifier, 
                (texure) => {
                    if (this == null) {
                        return;
                    }
                    if (texure == null) {
                        receiver.SendError(identifier, "Texture " + identifier + " is not found.");
                    } else {
                        receiver.Send(identifier, texure);
                    }
                }, identifier
            );
        }
    }
}

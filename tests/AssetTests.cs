/*
 * Each test starts a Harness and asks ResManager.Instance.LoadAsset for an asset, then has the
 * harness wait a tenth of a second so the callback can fire before the result is read. Test files
 * go into a fresh folder under StreamingAssets or the output's Assets/Resources, which is deleted
 * when the test ends. The tests cover scene preloading into the shared cache, the choice between a
 * byte-reversed .txt copy and the plain file, XML atlas rects, and loading by a Resources path.
 */
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;
using Asset = BaseSceneManager.Asset;
using AssetType = BaseSceneManager.AssetType;
using AssetPath = BaseSceneManager.AssetPath;

namespace Game.Tests
{
    /// <summary>The asset loader: preloads, the shared cache, plain and byte-reversed files, XML atlases, Resources.</summary>
    public class AssetTests
    {
        /// <summary>
        /// Encodes a width by height PNG whose RGBA bytes are all zero; the tests tell files apart
        /// only by width or height.
        /// </summary>
        static byte[] Png(int width, int height)
        {
            MemoryStream ms = new MemoryStream();
            new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Gives null if the loader has not called back within the 0.1 seconds the harness runs, so
        /// a slow load fails the caller's assertion.
        /// </summary>
        static Asset Load(Harness g, Asset asset)
        {
            Asset loaded = null;
            ResManager.Instance.LoadAsset(asset, a => loaded = a);
            g.Run("wait 0.1");
            return loaded;
        }

        /// <summary>A folder of the test's own under the output's StreamingAssets, removed afterwards.</summary>
        sealed class TempFolder : IDisposable
        {
            /// <summary>
            /// The GUID in "N" form gives each test a folder name no other test uses, and asset
            /// paths are built from that name relative to the root.
            /// </summary>
            public readonly string Name = "Test" + Guid.NewGuid().ToString("N");
            public readonly string Dir;

            public TempFolder(string root)
            {
                Dir = Path.Combine(root, Name);
                Directory.CreateDirectory(Dir);
            }

            public void Write(string file, byte[] bytes)
            {
                File.WriteAllBytes(Path.Combine(Dir, file), bytes);
            }

            public void Dispose()
            {
                Directory.Delete(Dir, true);
            }
        }

        [Fact]
        public void ScenesPreloadTheirArtIntoTheSharedCacheAndCleanItOnLeaving()
        {
            using (Harness g = new Harness())
            {
                SceneHomeManager home = g.Get<SceneHomeManager>("SceneHomeManager");
                Asset bg = home.GetCacheAsset("Home/Art/Bg/bg.png");
                Assert.Same(bg.sprite, g.Get<SpriteRenderer>("Background").sprite);
                Assert.Equal(256, bg.texture.width);
                Assert.Same(bg, ResManager.Instance.GetCacheAsset("Home/Art/Bg/bg.png"));
                g.ToRole();
                SceneRoleManager role = g.Get<SceneRoleManager>("SceneRoleManager");
                Assert.Null(role.GetCacheAsset("Home/Art/Bg/bg.png"));
                // A destroyed Unity object converts to false, so leaving the home scene destroyed
                // the cached texture.
                Assert.False(bg.texture);
                Assert.NotNull(role.GetCacheAsset("Role/Art/Bg/cover.png"));
            }
        }

        [Fact]
        public void ReversedCopyComesFirstAndThePlainFileIsTheFallback()
        {
            using (Harness g = new Harness())
            using (TempFolder dir = new TempFolder(Application.streamingAssetsPath))
            {
                dir.Write("a.png", Png(4, 2));
                // Only the plain 4x2 file exists here, so width 4 must come from a.png itself.
                Asset plain = Load(g, new Asset(dir.Name + "/a.png", AssetType.Sprite));
                Assert.Equal(4, plain.sprite.texture.width);

                byte[] png = Png(2, 6);
                Array.Reverse(png);
                // The copy is named a.png plus .txt and holds the bytes in reverse order; a
                // request for a.png giving height 6 shows the copy was read and its bytes reversed
                // back in place of the 4x2 file.
                dir.Write("a.png.txt", png);
                Asset reversed = Load(g, new Asset(dir.Name + "/a.png", AssetType.Texture2D));
                Assert.Equal(6, reversed.texture.height);

                // With the reversed copy no longer preferred, the same request yields the plain
                // 4x2 file, height 2.
                ResManager.Instance._priorityLoadEncrypted = false;
                Assert.Equal(2, Load(g, new Asset(dir.Name + "/a.png", AssetType.Texture2D)).texture.height);
            }
        }

        [Fact]
        public void AtlasRectsCountFromTheBottom()
        {
            using (Harness g = new Harness())
            using (TempFolder dir = new TempFolder(Application.streamingAssetsPath))
            {
                dir.Write("atlas.png", Png(64, 32));
                dir.Write("atlas.xml", System.Text.Encoding.UTF8.GetBytes(
                    "<TextureAtlas><SubTexture name=\"btn/ok\" x=\"8\" y=\"4\" width=\"16\" height=\"10\"/>" +
                    "<SubTexture name=\"bg\" x=\"0\" y=\"0\" width=\"64\" height=\"32\"/></TextureAtlas>"));
                Asset atlas = Load(g, new Asset(dir.Name + "/atlas.xml", AssetType.Sprites));
                // Atlas y counts from the top but Rect y from the bottom: 32 - 4 - 10 = 18; the
                // slash in btn/ok becomes an underscore in the key.
                Assert.Equal(new Rect(8, 18, 16, 10), atlas.sprites["btn_ok"].rect);
                Assert.Equal(new Rect(0, 0, 64, 32), atlas.sprites["bg"].rect);
            }
        }

        [Fact]
        public void ResourcesSpritesLoadByPath()
        {
            using (Harness g = new Harness())
            using (TempFolder dir = new TempFolder(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources")))
            {
                dir.Write("icon.png", Png(8, 8));
                // The path has no extension, yet icon.png is found, and the cache entry is keyed
                // by that same extension-free path.
                Asset icon = Load(g, new Asset(dir.Name + "/icon", AssetType.Sprite, AssetPath.Resources));
                Assert.Equal(8, icon.sprite.texture.width);
                Assert.Same(icon, ResManager.Instance.GetCacheAsset(dir.Name + "/icon"));
            }
        }
    }
}

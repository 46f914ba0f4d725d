/*
 * Static helpers that render a camera into a Texture2D and store, load, delete and rename PNG
 * files. Each file is given as a directory plus a file name, joined with the platform's separator.
 * RenderToTexture borrows a temporary render texture and renders the camera into it. It then
 * copies the pixels out and resets the camera and the active target before releasing the texture.
 * The delete, load and rename helpers do nothing when the source file is missing, so callers can
 * use them for items whose files were never written.
 */
using System;
using System.IO;
using UnityEngine;


public class ImageFileManager
{
    public ImageFileManager()
    {
    }

    public static Texture2D RenderToTexture(Camera cameraToRender, int textureWidth, int textureHeight, Texture2D destination = null, bool apply = true, bool respectAspect = false)
    {
        if (cameraToRender != null)
        {
            RenderTexture renderTexture = null;

            if (respectAspect)
            {
                // With respectAspect the render matches the requested size, and the camera aspect
                // is set to match below.
                renderTexture = RenderTexture.GetTemporary(textureWidth, textureHeight, 24);
            }
            else
            {
                // Otherwise the camera renders at screen size, and the read below copies only the
                // lower-left textureWidth by textureHeight pixels: on a 1920x1080 screen, a
                // 256x256 request keeps the bottom-left 256x256 corner.
                renderTexture = RenderTexture.GetTemporary(UnityEngine.Screen.width, UnityEngine.Screen.height, 24);
            }

            // Make the given Render Texture active.
            renderTexture.DiscardContents();
            // ReadPixels copies from RenderTexture.active, so this must be set before the read.
            RenderTexture.active = renderTexture;

            // // This is so important, or the end result will be a mess.
            if (respectAspect)
            {
                cameraToRender.aspect = (float)textureWidth / textureHeight;
            }

            // Render the camera's view.
            cameraToRender.targetTexture = renderTexture;
            cameraToRender.Render();

            // If no destination texture was given, create a new one.
            if (destination == null )
            {
                // A destination that is passed in is reused, so it must be at least textureWidth
                // by textureHeight.
                destination = new Texture2D(textureWidth, textureHeight, TextureFormat.RGB24, false);
            }

            // Make a new texture and read the active Render Texture into it.
            destination.ReadPixels(new Rect(0, 0, textureWidth, textureHeight), 0, 0, false);

            // Apply TRUE updates MipMaps & compresses. Expensive.
            if (apply)
            {
                // When apply is false the caller must call Apply before the new pixels show when
                // drawn.
                destination.Apply();
            }

            // Clean up
            cameraToRender.targetTexture = null;
            // Detaching the camera and the active target before release leaves neither pointing at
            // the released temporary texture.
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = null;

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        // With a null camera the destination is returned untouched, and it may be null.
        return destination;
    }

    public static void SaveTextureToDisk(string directory, string filename, Texture2D texture)
    {
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        // An existing file with the same name is overwritten.
        File.WriteAllBytes(directory + Path.DirectorySeparatorChar + filename, texture.EncodeToPNG());
    }

    public static Texture2D LoadTextureFromDisk(string directory, string filename)
    {
        int width = 0, height = 0;
        string filepath = directory + Path.DirectorySeparatorChar + filename;

        if (File.Exists(filepath))
        {
            byte[] bytes = File.ReadAllBytes(filepath);
            // The 0x0 size is a placeholder; LoadImage resizes the texture to the PNG's
            // dimensions.
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.LoadImage(bytes);
            bytes = null;

            return texture;
        }

        // Null signals a missing file; GalleryItemData.LoadThumbnail turns it into a false result.
        return null;
    }

    public static void DeleteFileFromDisk(string directory, string filename)
    {
        string filepath = directory + Path.DirectorySeparatorChar + filename;

        if (File.Exists(filepath))
        {
            File.Delete(filepath);
        }
    }

    public static void RenameFileFromDisk(string oldDirectory, string oldFilename, string newDirectory, string newFilename)
    {
        string oldFilepath = oldDirectory + Path.DirectorySeparatorChar + oldFilename;
        
        if (File.Exists(oldFilepath))
        {
            string newFilepath = newDirectory + Path.DirectorySeparatorChar + newFilename;

            // File.Move throws if newFilepath already exists.
            File.Move(oldFilepath, newFilepath);
        }
    }
}

/*
 * Static helpers that render a camera into a Texture2D and save, load, delete or move image files.
 * RenderToTexture points the camera at a temporary or Resources-loaded render texture, renders
 * once and copies the pixels into a CPU-side texture. The file helpers join the directory and file
 * name with the platform separator.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ImageManager
{
    private static readonly Color CLEAR_COLOR = new Color(0.0f,0.0f,0.0f,0.0f);

    public ImageManager(){}

    /// <summary>
    /// When the camera is null, returns destination unchanged, which may be null. Every render ends
    /// with Resources.UnloadUnusedAssets and a full System.GC.Collect.
    /// </summary>
    public static Texture2D RenderToTexture(Camera cameraToRender, int textureWidth, int textureHeight, TextureFormat format = TextureFormat.RGB24, RenderTextureFormat renderTextureFormat = RenderTextureFormat.Default, Texture2D destination = null, bool apply = true, bool respectAspect = false, string renderTexturePath = null, int depthBuffer = 0, bool clearColourBuffer = false)
    {
        if (cameraToRender != null)
        {

            RenderTexture renderTexture;
            // With a path, the render texture is loaded from Resources under Textures/. Otherwise
            // a temporary one of the requested size, depth bits and format is taken from Unity's
            // pool.
            if (renderTexturePath != null)
                renderTexture = Resources.Load("Textures/" + renderTexturePath) as RenderTexture;
            else
                renderTexture = RenderTexture.GetTemporary(textureWidth, textureHeight, depthBuffer, renderTextureFormat);

            RenderTexture.active = renderTexture;
            // Clears both depth and colour of the active target to transparent black before the
            // camera renders.
            if(clearColourBuffer)
                GL.Clear (true, true, CLEAR_COLOR);
            
            // Width is cast to float before dividing, so 1920x1080 gives an aspect of about 1.78
            // rather than 1.
            if(respectAspect) cameraToRender.aspect = (float)textureWidth/textureHeight;
            cameraToRender.targetTexture = renderTexture;
            cameraToRender.Render();

            if(destination == null) destination = new Texture2D(textureWidth, textureHeight, format, false);
            // ReadPixels copies from RenderTexture.active, which is why the render texture stays
            // active until after this read.
            destination.ReadPixels(new Rect(0, 0, textureWidth, textureHeight), 0, 0, false);
            
            // With apply false, the pixels stay on the CPU side until the caller calls Apply.
            if(apply) destination.Apply(false);
            RenderTexture.active = null;

            // Only the temporary texture is detached and returned to the pool. A Resources-loaded
            // one stays assigned as the camera's targetTexture.
            if (renderTexturePath == null)
            {
                cameraToRender.targetTexture = null;
                RenderTexture.ReleaseTemporary(renderTexture);
            }

            renderTexture = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        return destination;
    }

    public static void SaveTextureToDisk(string directory, string filename, Texture2D texture)
    {
        if(!Directory.Exists(directory)) Directory.CreateDirectory(directory);
        // Any existing file with the same name is overwritten.
        File.WriteAllBytes(directory + Path.DirectorySeparatorChar + filename, texture.EncodeToPNG());
    }

    public static Texture2D LoadTextureFromDisk(string directory, string filename)
    {
        int width = 0;
        int height = 0; // Do not know what these size are, but the below function will adjust it automatically
        string fullPath = directory + Path.DirectorySeparatorChar + filename;
        
        // Returns null when the file is missing.
        if(File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes (fullPath);
            Texture2D texture = new Texture2D (width, height, TextureFormat.RGB24, false);
            texture.LoadImage (fileData);
            
            fileData = null;
            return texture;
        }
        return null;
    }

    public static void DeleteFileFromDisk(string directory, string filename)
    {
        string fullPath = directory + Path.DirectorySeparatorChar + filename;
        // Does nothing when the file does not exist.
        if(File.Exists(fullPath)) File.Delete(fullPath);
    }

    public static void RenameFileFromDisk(string oldDirectory, string oldFilename, string newDirectory, string newFilename)
    {
        string fullPath = oldDirectory + Path.DirectorySeparatorChar + oldFilename;
        // Moves only when the source exists. File.Move throws if the target file already exists.
        if(File.Exists(fullPath))
        {
            string fullMovePath = newDirectory + Path.DirectorySeparatorChar + newFilename;
            File.Move(fullPath, fullMovePath);
        }
    }


}

/*
 * Exposes GL-style C# calls on Android by forwarding them to static methods of one cached Java
 * class, whose handle is made on first use. Callers pass enum values and unsigned handles, and the
 * wrappers narrow them to signed ints before the call. Int results come back as uint handles or
 * enum values through out parameters or return values. Shader and program logs arrive as Java
 * strings that are turned into char arrays. ReadPixels alone uses raw JNI calls, so the Java side
 * can fill a buffer that is then copied into the caller's byte array.
 */
using System;
using UnityEngine;

/// <summary>
/// Static bridge from C# to the Java class com.LandanoOpenGL.OpenGL. Each wrapper pushes a JNI local
/// frame, makes one static call and pops the frame. Handles and enums cross as Java ints.
/// </summary>
public static class OpenGLAndroid
{
	/// <summary>
	/// Holds the class wrapper once it exists; it stays null until the first
	/// GetOpenGLAndroidJavaClass call.
	/// </summary>
	static AndroidJavaClass m_OpenGLAndroidJavaClass = null;
	public static AndroidJavaClass GetOpenGLAndroidJavaClass()
	{
		// The class lookup runs only on the first call; later calls return the same
		// AndroidJavaClass, so the wrappers reuse one object rather than finding the class again
		// each time.
		if (m_OpenGLAndroidJavaClass == null)
		{
			m_OpenGLAndroidJavaClass = new AndroidJavaClass("com.LandanoOpenGL.OpenGL");
		}
		return m_OpenGLAndroidJavaClass;
	}

	public static void TexSubImage2D( OpenGL.eTextureTarget target, Int32 level, Int32 xoffset, Int32 yoffset, Int32 width, Int32 height, OpenGL.ePixelFormat format, OpenGL.ePixelType type, byte[] pixels )
	{
		// A frame capacity of 0 leaves sizing to the JVM. The frame collects the local references
		// made while marshaling the pixels array and the other arguments, and popping with
		// IntPtr.Zero frees them all without carrying any reference out.
		AndroidJNI.PushLocalFrame( 0 );
		// Enum arguments are cast to int so the call matches a Java method taking nine parameters
		// in this order, with pixels arriving as a Java byte array.
		GetOpenGLAndroidJavaClass().CallStatic( "TexSubImage2D", (int)target, level, xoffset, yoffset, width, height, (int)format, (int)type, pixels );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BindTexture( OpenGL.eTextureTarget target, Int32 texture )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "BindTexture", (int)target, texture );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GenFramebuffers( Int32 n, out uint framebuffers )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// Java returns a single handle as a signed int, and the uint cast keeps its bits
		// unchanged, so -1 from Java would arrive here as 4294967295.
		framebuffers = (uint)GetOpenGLAndroidJavaClass().CallStatic<int>( "GenFrameBuffer" );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GenRenderbuffers( Int32 n, out uint renderbuffers )
	{
		AndroidJNI.PushLocalFrame( 0 );
		renderbuffers = (uint)GetOpenGLAndroidJavaClass().CallStatic<int>( "GenRenderBuffer" );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BindFramebuffer( OpenGL.eFramebufferTarget target, uint framebuffer )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The default unchecked cast wraps handles above int.MaxValue to negative values, so
		// 2147483648u reaches Java as -2147483648. The casts on the way back restore the same
		// uint.
		GetOpenGLAndroidJavaClass().CallStatic( "BindFrameBuffer", (int)target, (int)framebuffer );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BindRenderbuffer( OpenGL.eRenderbufferTarget target, uint renderbuffer )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "BindRenderBuffer", (int)renderbuffer );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void FramebufferRenderbuffer( OpenGL.eFramebufferTarget target, OpenGL.eFramebufferSlot attachment, OpenGL.eRenderbufferTarget renderbuffertarget, uint renderbuffer )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "FrameBufferRenderBuffer", (int)target, (int)attachment, (int)renderbuffertarget, (int)renderbuffer );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GetRenderbufferParameteriv( OpenGL.eRenderbufferTarget target, OpenGL.eRenderbufferParameterName pname, out Int32 param )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// Only one int comes back from Java, so this wrapper suits parameters that yield a single
		// value.
		param = GetOpenGLAndroidJavaClass().CallStatic<int>( "GetRenderBufferParameteriv", (int)target, (int)pname );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static OpenGL.eFramebufferErrorCode CheckFramebufferStatus( OpenGL.eFramebufferTarget target )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The int from Java is cast straight to the enum without a range check, so a status that
		// eFramebufferErrorCode does not name still reaches the caller as its raw number.
		OpenGL.eFramebufferErrorCode result = (OpenGL.eFramebufferErrorCode)GetOpenGLAndroidJavaClass().CallStatic<int>( "CheckFrameBufferStatus", (int)target );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
		return result;
	}
	public static void GenBuffers( Int32 n, out uint buffers )
	{
		AndroidJNI.PushLocalFrame( 0 );
		buffers = (uint)GetOpenGLAndroidJavaClass().CallStatic<int>( "GenBuffer" );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void FramebufferTexture2D( OpenGL.eFramebufferTarget target, OpenGL.eFramebufferSlot attachment, OpenGL.eTextureTarget textarget, Int32 texture, Int32 level )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "FrameBufferTexture2D", (int)target, (int)attachment, (int)textarget, texture, level );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GetIntegerv( OpenGL.eGetPName pname, out int param )
	{
		AndroidJNI.PushLocalFrame( 0 );
		param = GetOpenGLAndroidJavaClass().CallStatic<int>( "GetIntegerv", (int)pname );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void DeleteFramebuffers( Int32 n, ref uint framebuffers )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The handle passed by ref is only read. The caller's variable still holds the old number
		// after deletion, so it should be cleared before any further use.
		GetOpenGLAndroidJavaClass().CallStatic( "DeleteFrameBuffer", (int)framebuffers );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void DeleteRenderbuffers( Int32 n, ref uint renderbuffers )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "DeleteRenderBuffer", (int)renderbuffers );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void DeleteBuffers( Int32 n, ref uint buffers )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "DeleteBuffer", (int)buffers );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BufferData( OpenGL.eBufferTarget target, Int32 size, float[] data, OpenGL.eBufferUsage usage )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The size value is passed through unchanged beside the float array, so keeping the two in
		// agreement is left to the caller and the Java side.
		GetOpenGLAndroidJavaClass().CallStatic( "BufferData", (int)target, size, data, (int)usage );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void EnableVertexAttribArray( uint index )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "EnableVertexAttribArray", (int)index );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void VertexAttribPointer( uint indx, Int32 size, OpenGL.eVertexAttribPointerType type, bool normalized, Int32 stride, IntPtr ptr )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The IntPtr is narrowed to a Java int. On a 64-bit process, a value outside the int range
		// makes this explicit conversion throw OverflowException before any Java call is made. The
		// normalized flag crosses as a Java boolean.
		GetOpenGLAndroidJavaClass().CallStatic( "VertexAttribPointer", (int)indx, size, (int)type, normalized, stride, (int)ptr );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void DrawArrays( OpenGL.eBeginMode mode, Int32 first, Int32 count )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "DrawArrays", (int)mode, first, count );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BindBuffer( OpenGL.eBufferTarget target, uint buffer )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "BindBuffer", (int)target, (int)buffer );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void Clear( OpenGL.eClearBufferMask mask )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "Clear", (int)mask );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void ClearColor( float red, float green, float blue, float alpha )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "ClearColor", red, green, blue, alpha );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static uint CreateProgram()
	{
		AndroidJNI.PushLocalFrame( 0 );
		// A zero from Java stays zero after the uint cast, so callers can test the result against
		// 0 the same way as a native handle.
		uint result = (uint)GetOpenGLAndroidJavaClass().CallStatic<int>( "CreateProgram" );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
		return result;
	}
	public static void AttachShader( uint program, uint shader )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "AttachShader", (int)program, (int)shader );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void LinkProgram( uint program )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "LinkProgram", (int)program );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void UseProgram( uint program )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "UseProgram", (int)program );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static uint CreateShader( OpenGL.eShaderType type )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The shader type enum crosses as its int value, and the returned handle is widened to
		// uint with its bits kept.
		uint result = (uint)GetOpenGLAndroidJavaClass().CallStatic<int>( "CreateShader", (int)type );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
		return result;
	}
	public static void ShaderSource( uint shader, Int32 count, string str, ref Int32 length )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "ShaderSource", (int)shader, str );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void CompileShader( uint shader )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "CompileShader", (int)shader );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BindAttribLocation( uint program, uint index, string name )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "BindAttribLocation", (int)program, (int)index, name );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GetShaderInfoLog( uint shader, Int32 bufsize, out Int32 length, out char[] infolog )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// Java returns the whole log as one string. The reported length is therefore the full
		// string length: a 42-character log gives length 42.
		string glerror = GetOpenGLAndroidJavaClass().CallStatic<string>( "GetShaderInfoLog", (int)shader );
		infolog = glerror.ToCharArray();
		length = infolog.Length;
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GetShaderiv( uint shader, OpenGL.eShaderParameter pname, out Int32 param )
	{
		AndroidJNI.PushLocalFrame( 0 );
		param = GetOpenGLAndroidJavaClass().CallStatic<int>( "GetShaderiv", (int)shader, (int)pname );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GetProgramInfoLog( uint program, Int32 bufsize, out Int32 length, out char[] infolog )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// This works the same way as the shader log. The length comes from the converted array, so
		// it counts UTF-16 chars, not bytes.
		string glerror = GetOpenGLAndroidJavaClass().CallStatic<string>( "GetProgramInfoLog", (int)program );
		infolog = glerror.ToCharArray();
		length = infolog.Length;
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void GetProgramiv( uint program, OpenGL.eProgramParameter pname, out Int32 param )
	{
		AndroidJNI.PushLocalFrame( 0 );
		param = GetOpenGLAndroidJavaClass().CallStatic<int>( "GetProgramiv", (int)program, (int)pname );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static Int32 GetUniformLocation( uint program, string name )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The name string is marshaled to a Java String inside the frame and is released when the
		// frame is popped. The int result is returned without change.
		Int32 result = GetOpenGLAndroidJavaClass().CallStatic<int>( "GetUniformLocation", (int)program, name );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
		return result;
	}
	public static void Uniform1i( Int32 location, Int32 x )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "Uniform1i", location, x );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void UniformMatrix4fv( Int32 location, Int32 count, bool transpose, float[] matrix )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The count and transpose values pass unchanged alongside the float array. Under the GL
		// rule for this call, a count of 2 reads 32 floats, two 4x4 matrices, from that array.
		GetOpenGLAndroidJavaClass().CallStatic( "UniformMatrix4fv", location, count, transpose, matrix );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void Uniform4fv( Int32 location, Int32 count, float[] v )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "Uniform4fv", location, count, v );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void Enable( OpenGL.eEnableCap cap )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The capability crosses as the int value of eEnableCap. Disable below uses the same cast,
		// so the two wrappers accept the same set of values.
		GetOpenGLAndroidJavaClass().CallStatic( "Enable", (int)cap );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void Disable( OpenGL.eEnableCap cap )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "Disable", (int)cap );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void BlendFunc( OpenGL.eBlendingFactorSrc sfactor, OpenGL.eBlendingFactorDest dfactor )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "BlendFunc", (int)sfactor, (int)dfactor );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void Uniform1f( Int32 location, float x )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The float argument crosses as a Java float, which selects the Java overload taking an
		// int and a float.
		GetOpenGLAndroidJavaClass().CallStatic( "Uniform1f", location, x );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void Viewport( Int32 x, Int32 y, Int32 width, Int32 height )
	{
		AndroidJNI.PushLocalFrame( 0 );
		GetOpenGLAndroidJavaClass().CallStatic( "Viewport", x, y, width, height );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void TexEnvf( OpenGL.eTextureEnvTarget target, OpenGL.eTextureEnvParameter pname, int param )
	{
	}
	public static void ActiveTexture( OpenGL.eTextureUnit texture )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// The texture unit enum is sent as its own int value, with no base unit added here.
		GetOpenGLAndroidJavaClass().CallStatic( "ActiveTexture", (int)texture );
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
	public static void DiscardFramebufferEXT( OpenGL.eFramebufferTarget target, int numAttachments, OpenGL.eFramebufferSlot[] attachments )
	{
	}
	public static void ReadPixels( Int32 x, Int32 y, Int32 width, Int32 height, OpenGL.ePixelFormat format, OpenGL.ePixelType type, byte[] pixels )
	{
		AndroidJNI.PushLocalFrame( 0 );
		// This path uses raw JNI instead of CallStatic so the code keeps a handle to the Java
		// array and can read it back once the call returns.
		IntPtr javaClass = GetOpenGLAndroidJavaClass().GetRawClass();
		// The signature describes six Java ints followed by a byte array, with a void return. It
		// must match the argument order built below, or the lookup or call fails.
		IntPtr methodID = AndroidJNI.GetStaticMethodID( javaClass, "ReadPixels", "(IIIIII[B)V" );
		// This copies the caller's bytes into a new Java array whose local reference belongs to
		// the current frame.
		IntPtr javaPixels = AndroidJNI.ToByteArray( pixels );
		// The seven jvalue slots map one-to-one onto the signature: slots 0 to 5 use the int
		// field, and slot 6 uses the object field for the array reference.
		jvalue[] args = new jvalue[7];
		args[0].i = x;
		args[1].i = y;
		args[2].i = width;
		args[3].i = height;
		args[4].i = (int)format;
		args[5].i = (int)type;
		args[6].l = javaPixels;
		AndroidJNI.CallStaticVoidMethod( javaClass, methodID, args );
		// FromByteArray copies the Java array, as filled by the call, into a new managed array.
		byte[] readBack = AndroidJNI.FromByteArray( javaPixels );
		// The copy length is the smaller of the two arrays, so neither bound is overrun. With a
		// 2x2 RGBA read both arrays hold 16 bytes, and all 16 bytes are copied into pixels.
		Array.Copy( readBack, pixels, Math.Min( readBack.Length, pixels.Length ) );
		// Popping the frame here releases javaPixels after the read-back, so the Java array stays
		// alive for the copy above.
		AndroidJNI.PopLocalFrame( IntPtr.Zero );
	}
}

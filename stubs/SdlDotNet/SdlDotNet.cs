// Stand-in for the SdlDotNet library, which no package registry serves: only the members that the
// program calls, each handing its work to SDL 1.2 (libSDL-1.2.so.0) and SDL_gfx (libSDL_gfx.so.15).
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SdlDotNet
{
    // Values are SDL 1.2's key symbols, so any other key arrives as its own SDLK number.
    public enum Key { Escape = 27, Q = 113, Keypad1 = 257, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6 }

    public class KeyboardEventArgs : EventArgs
    {
        internal KeyboardEventArgs(Key key) { Key = key; }

        public Key Key { get; }
    }

    public class QuitEventArgs : EventArgs
    {
    }

    public delegate void QuitEventHandler(object sender, QuitEventArgs e);

    public class SurfaceLostException : Exception
    {
    }

    public static class Events
    {
        const byte SDL_KEYDOWN = 2, SDL_QUIT = 12;
        static readonly byte[] sdlEvent = new byte[64];

        public static event EventHandler<KeyboardEventArgs> KeyboardDown;
        public static event QuitEventHandler Quit;

        // Takes one pending SDL event and raises KeyboardDown or Quit for it; false when none was waiting.
        public static bool Poll()
        {
            if (Sdl.SDL_PollEvent(sdlEvent) == 0) return false;
            // Only key-down and quit events reach subscribers here, and every other SDL event is
            // taken off the queue and dropped; SdlDotNet itself raises its other events, such as
            // mouse and resize, for them.
            if (sdlEvent[0] == SDL_KEYDOWN) KeyboardDown?.Invoke(null, new KeyboardEventArgs((Key)BitConverter.ToInt32(sdlEvent, 8)));
            else if (sdlEvent[0] == SDL_QUIT) Quit?.Invoke(null, new QuitEventArgs());
            return true;
        }
    }

    public static class Video
    {
        const uint SDL_INIT_VIDEO = 0x20, SDL_NOFRAME = 0x20;

        public static Surface Screen { get; private set; }

        public static string WindowCaption { set { Sdl.SDL_WM_SetCaption(value, null); } }

        public static void SetVideoModeWindow(int width, int height, bool frame)
        {
            if (Sdl.SDL_Init(SDL_INIT_VIDEO) != 0) throw new InvalidOperationException(Marshal.PtrToStringAnsi(Sdl.SDL_GetError()));
            IntPtr screen = Sdl.SDL_SetVideoMode(width, height, 32, frame ? 0 : SDL_NOFRAME);
            if (screen == IntPtr.Zero) throw new InvalidOperationException(Marshal.PtrToStringAnsi(Sdl.SDL_GetError()));
            Screen = new Surface(screen, width, height);
        }

        public static class Mouse
        {
            public static void ShowCursor(bool show) { Sdl.SDL_ShowCursor(show ? 1 : 0); }
        }
    }

    public struct Box
    {
        internal short x1, y1, x2, y2;

        public Box(short x1, short y1, short x2, short y2) { this.x1 = x1; this.y1 = y1; this.x2 = x2; this.y2 = y2; }
    }

    public struct Circle
    {
        internal short x, y, radius;

        public Circle(short x, short y, short radius) { this.x = x; this.y = y; this.radius = radius; }
    }

    public class Surface
    {
        const uint SDL_SWSURFACE = 0, SDL_HWSURFACE = 1;
        readonly IntPtr handle;

        internal Surface(IntPtr handle, int width, int height)
        {
            this.handle = handle;
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
        public Size Size { get { return new Size(Width, Height); } }

        // A new surface of the given size in this (the display's) pixel format.
        public Surface CreateCompatibleSurface(int width, int height, bool hardware)
        {
            IntPtr plain = Sdl.SDL_CreateRGBSurface(hardware ? SDL_HWSURFACE : SDL_SWSURFACE, width, height, 32, 0, 0, 0, 0);
            IntPtr converted = Sdl.SDL_DisplayFormat(plain);
            Sdl.SDL_FreeSurface(plain);
            return new Surface(converted, width, height);
        }

        public void Fill(Rectangle rectangle, Color color)
        {
            Sdl.boxColor(handle, (short)rectangle.Left, (short)rectangle.Top, (short)(rectangle.Right - 1), (short)(rectangle.Bottom - 1), Rgba(color));
        }

        public void DrawBox(Box box, Color color)
        {
            Sdl.rectangleColor(handle, box.x1, box.y1, box.x2, box.y2, Rgba(color));
        }

        public void DrawFilledCircle(Circle circle, Color color)
        {
            Sdl.filledCircleColor(handle, circle.x, circle.y, circle.radius, Rgba(color));
        }

        // Copies the whole of source onto this surface at the rectangle's corner.
        public void Blit(Surface source, Rectangle destination)
        {
            Sdl.SDL_Rect rect = new Sdl.SDL_Rect { x = (short)destination.X, y = (short)destination.Y, w = (ushort)destination.Width, h = (ushort)destination.Height };
            Sdl.SDL_UpperBlit(source.handle, IntPtr.Zero, handle, ref rect);
        }

        public void Flip()
        {
            Sdl.SDL_Flip(handle);
        }

        static uint Rgba(Color color)
        {
            return (uint)(color.R << 24 | color.G << 16 | color.B << 8 | color.A);
        }
    }

    static class Sdl
    {
        const string SDL = "libSDL-1.2.so.0", GFX = "libSDL_gfx.so.15";

        [StructLayout(LayoutKind.Sequential)]
        internal struct SDL_Rect { public short x, y; public ushort w, h; }

        [DllImport(SDL)] internal static extern int SDL_Init(uint flags);
        [DllImport(SDL)] internal static extern IntPtr SDL_SetVideoMode(int width, int height, int bpp, uint flags);
        [DllImport(SDL)] internal static extern void SDL_WM_SetCaption(string title, string icon);
        [DllImport(SDL)] internal static extern int SDL_ShowCursor(int toggle);
        [DllImport(SDL)] internal static extern int SDL_PollEvent(byte[] sdlEvent);
        [DllImport(SDL)] internal static extern IntPtr SDL_CreateRGBSurface(uint flags, int width, int height, int depth, uint rmask, uint gmask, uint bmask, uint amask);
        [DllImport(SDL)] internal static extern IntPtr SDL_DisplayFormat(IntPtr surface);
        [DllImport(SDL)] internal static extern void SDL_FreeSurface(IntPtr surface);
        [DllImport(SDL)] internal static extern int SDL_UpperBlit(IntPtr source, IntPtr sourceRect, IntPtr destination, ref SDL_Rect destinationRect);
        [DllImport(SDL)] internal static extern int SDL_Flip(IntPtr screen);
        [DllImport(SDL)] internal static extern IntPtr SDL_GetError();
        [DllImport(GFX)] internal static extern int boxColor(IntPtr surface, short x1, short y1, short x2, short y2, uint color);
        [DllImport(GFX)] internal static extern int rectangleColor(IntPtr surface, short x1, short y1, short x2, short y2, uint color);
        [DllImport(GFX)] internal static extern int filledCircleColor(IntPtr surface, short x, short y, short radius, uint color);
    }
}

using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SdlDotNet;
using Xunit;

// SDL's event queue and screen are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PatrullaAguila.Tests
{
    // Drives SDL 1.2 (run with SDL_VIDEODRIVER=dummy) as a user would: events go into its queue and
    // the drawing is read back off its screen surface.
    static class Sdl
    {
        const string SDL = "libSDL-1.2.so.0";

        [DllImport(SDL)] static extern int SDL_PushEvent(byte[] sdlEvent);
        [DllImport(SDL)] static extern IntPtr SDL_GetVideoSurface();
        [DllImport(SDL)] static extern void SDL_GetRGB(uint pixel, IntPtr format, out byte r, out byte g, out byte b);

        public const int Escape = 27, Q = 113, Keypad1 = 257, Keypad7 = 263;

        public static void PushKey(int sym)
        {
            byte[] sdlEvent = new byte[64];
            sdlEvent[0] = 2;    // SDL_KEYDOWN; keysym.sym at byte 8
            BitConverter.GetBytes(sym).CopyTo(sdlEvent, 8);
            Assert.Equal(0, SDL_PushEvent(sdlEvent));
        }

        public static void PushQuit()
        {
            byte[] sdlEvent = new byte[64];
            sdlEvent[0] = 12;   // SDL_QUIT
            Assert.Equal(0, SDL_PushEvent(sdlEvent));
        }

        // SDL_Surface: flags, format, w, h, pitch, pixels, each field aligned to its own size.
        public static Color ScreenPixel(int x, int y)
        {
            IntPtr screen = SDL_GetVideoSurface();
            int p = IntPtr.Size;
            IntPtr format = Marshal.ReadIntPtr(screen, p);
            int pitch = (ushort)Marshal.ReadInt16(screen, 2 * p + 8);
            IntPtr pixels = Marshal.ReadIntPtr(screen, 3 * p + 8);
            SDL_GetRGB((uint)Marshal.ReadInt32(pixels, y * pitch + x * 4), format, out byte r, out byte g, out byte b);
            return Color.FromArgb(r, g, b);
        }

        // A fresh program: controllers of earlier tests stop hearing SDL's events.
        public static void ForgetSubscribers()
        {
            foreach (string name in new[] { "KeyboardDown", "Quit" })
                typeof(Events).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public static bool Ends(Action run)
        {
            return Task.Run(run).Wait(TimeSpan.FromSeconds(30));
        }
    }
}

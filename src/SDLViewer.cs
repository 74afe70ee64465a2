/*
 * Draws formations with SdlDotNet. SDLViewer only forwards calls to SDLView. SDLView's CreateView
 * opens a 640 by 480 window and an off-screen surface, and it must run before ShowFormacio, which
 * draws on that surface. ShowFormacio clears the surface, draws the 7 by 7 grid of 50-pixel cells,
 * then a filled circle for each aircraft in its own colour, copying the surface to the screen and
 * flipping it.
 */
using System;
using System.Drawing;

using SdlDotNet;

namespace PatrullaAguila
{
    public class SDLViewer
    {
        private EventManager eventManager;
        private SDLView sdlView;

        public SDLViewer(EventManager eventManager) {
            this.eventManager = eventManager;
            this.sdlView = new SDLView(eventManager);
            this.sdlView.CreateView();
        }

        public void ShowFormacio(TipusCoordenada[] coordenades) {
            sdlView.ShowFormacio(coordenades);
        }
    }

    public class SDLView {

        private EventManager eventManager;
        private int height, width, tamanyCella, tamanyAvio;
        private Surface surf;

        public SDLView(EventManager eventManager) {
            this.width = 640;
            this.height = 480;
            this.tamanyCella = 50;
            // The radius is half a cell, 25 pixels, so a circle's diameter equals the cell width.
            this.tamanyAvio = this.tamanyCella / 2;
        }

        public void CreateView() {
            // Es confi la finestra de SDL
            Video.SetVideoModeWindow(width, height, true);
            this.surf = Video.Screen.CreateCompatibleSurface(width, height, true);
            this.surf.Fill(new Rectangle(new Point(0, 0), surf.Size), Color.Black);
            Video.WindowCaption = "Patrulla Aguila";
            Video.Mouse.ShowCursor(true);
        }

        public void ShowFormacio(TipusCoordenada[] coordenades) {

            Video.Screen.Flip();
            this.surf.Fill(new Rectangle(new Point(0, 0), surf.Size), Color.Black);

            for (int i = 0; i < 7; i++) {
                for (int j = 0; j < 7; j++) {
                    // Row i maps to pixel y and column j to pixel x: cell i=2, j=3 is the box from
                    // (150, 100) to (200, 150).
                    Box box = new Box((Int16)(j * tamanyCella), (Int16)(i * tamanyCella), (Int16)((j + 1) * tamanyCella), (Int16)((i + 1) * tamanyCella));
                    this.surf.DrawBox(box, Color.White);
                    Video.Screen.Blit(surf, new Rectangle(0, 0, Video.Screen.Width, Video.Screen.Height));
                }
            }

            for (int i = 0; i < coordenades.Length; i++) {
                // x picks the row and y the column, matching the grid: an aircraft at x=2, y=3 is
                // centred at pixel (3*50+25, 2*50+25) = (175, 125).
                Circle cercle = new Circle((Int16)(coordenades[i].y * tamanyCella + tamanyCella / 2), (Int16)(coordenades[i].x * tamanyCella + tamanyCella / 2), (Int16)tamanyAvio);

                // The colour comes from the array index, so each aircraft keeps the same colour
                // from frame to frame.
                switch (i) {
                    case 0:
                        this.surf.DrawFilledCircle(cercle, Color.Red);
                        break;
                    case 1:
                        this.surf.DrawFilledCircle(cercle, Color.White);
                        break;
                    case 2:
                        this.surf.DrawFilledCircle(cercle, Color.Yellow);
                        break;
                    case 3:
                        this.surf.DrawFilledCircle(cercle, Color.Green);
                        break;
                    case 4:
                        this.surf.DrawFilledCircle(cercle, Color.Blue);
                        break;
                    case 5:
                        this.surf.DrawFilledCircle(cercle, Color.Pink);
                        break;
                    case 6:
                        this.surf.DrawFilledCircle(cercle, Color.Purple);
                        break;
                    case 7:
                        this.surf.DrawFilledCircle(cercle, Color.Plum);
                        break;
                }

                // Copies the surface to the screen after each circle; the Flip after the loop
                // shows the finished frame.
                Video.Screen.Blit(surf, new Rectangle(0, 0, Video.Screen.Width, Video.Screen.Height));
            }

            Video.Screen.Flip();
        }
    }

}

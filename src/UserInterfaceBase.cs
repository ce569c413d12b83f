/*
 * Base for UI elements that hold a rectangle, status flags and an optional owner, and that draw a
 * stretched nine-piece frame. SetRect and SetStatus store a value only when it changes, then call
 * SendMessage, which delivers the message to the owner first and then to the element itself
 * through the virtual Message. The Size message caches the grid edges that DrawFrame reads.
 * SetRect must therefore have changed the rectangle before DrawFrame draws in the right place.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace SymphonyEngine
{
    public abstract class UserInterfaceBase
    {

        public UserInterfaceStatus status;

        public UserInterfaceBase owner;

        public int left;
        public int top;
        public int right;
        public int bottom;
        /// <summary>
        /// Frame grid edges. x and y are screen edges filled in by the Size message, and t holds
        /// the matching texel edges in the frame texture.
        /// </summary>
        private float[ ] x = new float[ 4 ];
        private float[ ] y = new float[ 4 ];
        private float[ ] t = new float[ 4 ];

        public UserInterfaceBase( )
        {

            // Texel edges 0, 16, 48 and 64 split the frame texture into 16-texel corners and
            // borders around a 32-texel middle.
            t[ 0 ] =  0;
            t[ 1 ] = 16;
            t[ 2 ] = 48;
            t[ 3 ] = 64;

        }

        /// <summary>
        /// Overrides should call this base method, or the frame grid and Active handling stop
        /// updating.
        /// </summary>
        public virtual void Message( UserInterfaceMessage message , UserInterfaceBase userinterface , int param1 , int param2 )
        {
            if ( message == UserInterfaceMessage.Size )
            {

                // Corners keep 16 units: left 0 and right 100 give column edges 0, 16, 84, 100, so
                // the middle column stretches 32 texels to 68 units.
                x[ 0 ] = left;
                x[ 1 ] = left + 16;
                x[ 2 ] = right - 16;
                x[ 3 ] = right;

                y[ 0 ] = top;
                y[ 1 ] = top + 16;
                y[ 2 ] = bottom - 16;
                y[ 3 ] = bottom;

            }
            else if ( message == UserInterfaceMessage.Active )
            {

                // Only param1 values 0 and 1 are acted on. The base applies Active to whichever
                // object runs Message, whatever the sender argument, so an Active sent through
                // SendMessage also changes the owner's status.
                if ( param1 == 0 ) // Disactive
                {

                    this.SetStatus( this.status & ( ~ UserInterfaceStatus.Active ) );

                }
                else if ( param1 == 1 ) // Active
                {

                    this.SetStatus( this.status | UserInterfaceStatus.Active );

                }

            }

        }

        public void SetOwner( UserInterfaceBase owner )
        {

            this.owner = owner;

        }

        public void SetStatus( UserInterfaceStatus status )
        {

            if ( this.status != status )
            {

                this.status = status;
                this.SendMessage( UserInterfaceMessage.Status , 0 , 0 );

            }

        }

        public void SetRect( int left , int top , int right , int bottom )
        {

            if ( this.left != left || this.top != top || this.right != right || this.bottom != bottom )
            {

                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
                this.SendMessage( UserInterfaceMessage.Size , 0 , 0 );

            }

        }

        /// <summary>
        /// The owner receives the message before the element itself, and the Status and Size
        /// messages from SetStatus and SetRect reach both.
        /// </summary>
        public void SendMessage( UserInterfaceMessage message , int param1 , int param2 )
        {

            if ( owner != null )
            {

                owner.Message( message , this , param1 , param2 );

            }

            this.Message( message , this , param1 , param2 );

        }

        public abstract void Update( GameTime gameTime , GraphicsDeviceManager graphics , ContentManager content , SoundBank soundBank , GameCore gameCore );

        public abstract void Draw( GameTime gameTime , GraphicsDeviceManager graphics , ContentManager content , SoundBank soundBank , GameCore gameCore );

        public void DrawFrame( GameTime gameTime , GraphicsDeviceManager graphics , ContentManager content , SoundBank soundBank , GameCore gameCore )
        {

            // Below 32 units in either direction the 16-unit corners would overlap, so nothing is
            // drawn.
            if ( right - left < 32 || bottom - top < 32 ) return;

            // Nine calls, row by row, each map one texture grid cell to the matching screen cell,
            // untinted and unmirrored.
            for ( int row = 0 ; row < 3 ; row ++ )
            {

                for ( int col = 0 ; col < 3 ; col ++ )
                {

                    gameCore.drawManager.DrawSprite2D(
                        graphics ,
                        content ,
                        gameCore.effectSprite2D ,
                        gameCore.textureUserinterfaceFrame ,
                        ( int )x[ col ] ,
                        ( int )y[ row ] ,
                        ( int )( x[ col + 1 ] - x[ col ] ) ,
                        ( int )( y[ row + 1 ] - y[ row ] ) ,
                        ( int )t[ col ] ,
                        ( int )t[ row ] ,
                        ( int )( t[ col + 1 ] - t[ col ] ) ,
                        ( int )( t[ row + 1 ] - t[ row ] ) ,
                        Color.White ,
                        SpriteAttribute.None
                    );

                }

            }
            
        }

    }

}

// DrawManager's 2D vertices are pixels of the 1280x720 screen, y down.
attribute vec4 position;
attribute vec4 color;
varying vec4 vColor;

void main()
{
    gl_Position = vec4(position.x / 640.0 - 1.0, 1.0 - position.y / 360.0, 0.0, 1.0);
    vColor = color;
}

// A quad placed by the world, view and projection matrices. Row i of a matrix constant holds
// column i of the XNA matrix, so a row vector times the matrix is four dot products.
uniform vec4 matWorld[4];
uniform vec4 matView[4];
uniform vec4 matProjection[4];
attribute vec4 position;
attribute vec4 color;
attribute vec2 texCoord;
varying vec4 vColor;
varying vec2 vTexCoord;

#define TRANSFORM(p, m) vec4(dot(p, m[0]), dot(p, m[1]), dot(p, m[2]), dot(p, m[3]))

void main()
{
    gl_Position = TRANSFORM(TRANSFORM(TRANSFORM(position, matWorld), matView), matProjection);
    vColor = color;
    vTexCoord = texCoord;
}

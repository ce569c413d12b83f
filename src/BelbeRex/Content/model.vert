// Placeholder for the art shaders: a model part placed by the three matrices.
uniform vec4 matWorld[4];
uniform vec4 matView[4];
uniform vec4 matProjection[4];
attribute vec4 position;
attribute vec3 normal;
attribute vec2 texCoord;
varying vec3 vNormal;
varying vec2 vTexCoord;

#define TRANSFORM(p, m) vec4(dot(p, m[0]), dot(p, m[1]), dot(p, m[2]), dot(p, m[3]))

void main()
{
    gl_Position = TRANSFORM(TRANSFORM(TRANSFORM(position, matWorld), matView), matProjection);
    vNormal = TRANSFORM(vec4(normal, 0.0), matWorld).xyz;
    vTexCoord = texCoord;
}

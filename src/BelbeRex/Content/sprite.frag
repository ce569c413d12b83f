// Texture times vertex colour.
uniform sampler2D tex0_Tex;
varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    gl_FragColor = texture2D(tex0_Tex, vTexCoord) * vColor;
}

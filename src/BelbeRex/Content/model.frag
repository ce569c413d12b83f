// Placeholder for the art shaders: the first texture lit by the material that DrawModel sets,
// with the light coming from the viewer. The other texture slots are there for DrawModel to fill.
uniform vec4 mtlDiffuse;
uniform vec4 mtlAmbient;
uniform vec4 mtlSpecular;
uniform vec4 mtlEmissive;
uniform vec4 mtlPower; // float
uniform sampler2D tex0_Tex;
uniform sampler2D tex1_Tex;
uniform sampler2D tex2_Tex;
uniform sampler2D tex3_Tex;
uniform sampler2D tex4_Tex;
uniform sampler2D tex5_Tex;
uniform sampler2D tex6_Tex;
uniform sampler2D tex7_Tex;
varying vec3 vNormal;
varying vec2 vTexCoord;

void main()
{
    float light = max(normalize(vNormal).z, 0.0);
    vec3 color = mtlDiffuse.rgb * light + mtlAmbient.rgb + mtlEmissive.rgb;
    vec3 specular = mtlSpecular.rgb * pow(light, mtlPower.x);
    gl_FragColor = texture2D(tex0_Tex, vTexCoord) * vec4(color, mtlDiffuse.a) + vec4(specular, 0.0);
}

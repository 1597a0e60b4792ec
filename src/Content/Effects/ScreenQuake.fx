// Screen quake: shakes the whole frame that ScreenManager draws through one SpriteBatch pass.
// Time is the number of quake frames left (0 to 40); the shake grows with it and stops at 0.

float Time;

sampler TextureSampler : register(s0);

float4 QuakePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 offset;
    offset.x = sin(Time * 1.7) * Time * 0.0002;
    offset.y = cos(Time * 2.3) * Time * 0.0002;
    return tex2D(TextureSampler, texCoord + offset);
}

technique ScreenQuake
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 QuakePS();
    }
}
